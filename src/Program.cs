using System;
using System.IO;
using Microsoft.Phone.Shell;

namespace Seminar2_VZOR_Praha
{
    public static class Program
    {
        static void Main()
        {
            // Content/LevelData.xml is read relative to the working directory, which is the
            // folder of the game's files on the phone.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            using (Game1 game = new Game1())
            {
                // Focus is the phone's foreground: losing it sends the game away.
                game.Activated += (sender, e) => PhoneApplicationService.Current.Activate();
                game.Deactivated += (sender, e) => PhoneApplicationService.Current.Deactivate();
                game.Run();
            }
        }
    }
}
