/*
 * Keeps a shared DataClass holding a maximum score and a user name, and stores it with
 * data-contract serialization in the file "AppSettings" in the application's isolated storage.
 * SaveState creates or overwrites that file. LoadState replaces Data with a newly read instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Runtime.Serialization;
using System.IO.IsolatedStorage;

namespace Seminar2_VZOR_Praha
{
    /// <summary>
    /// Only members marked DataMember are written and read.
    /// </summary>
    [DataContract]
    public class DataClass
    {
        [DataMember]
        public int MaxScore;
        [DataMember]
        public string UserName;
    }

    public static class Settings
    {
        public static DataClass Data = new DataClass();

        public static void SaveState()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(@"AppSettings", System.IO.FileMode.Create, storage))
                {
                    DataContractSerializer dataSerializer = new DataContractSerializer(typeof(DataClass));
                    dataSerializer.WriteObject(stream, Data);
                }
        }
        
        public static void LoadState()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(@"AppSettings", System.IO.FileMode.Open, System.IO.FileAccess.Read, storage))
                {
                    DataContractSerializer dataSerializer = new DataContractSerializer(typeof(DataClass));
                    // Data is given a new object, so code holding the previous instance keeps its
                    // old values.
                    Data = (DataClass)dataSerializer.ReadObject(stream);
                }
        }
        
    }
}
