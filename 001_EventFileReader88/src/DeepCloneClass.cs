using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Event_File_Reader_8_8
{
    /// <summary>
    /// Creates a deep clone of objects to be serialized.
    /// </summary>
    public static class DeepCloneClass
    {
        /// <summary>
        /// Deep copies an object, creating a new one that can be edited without editing the original.
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <param name="obj">Object to be cloned.</param>
        /// <returns>A deep clone of the object.</returns>
        public static T DeepClone<T>(T obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // BinaryFormatter throws for any type in the object graph that is not marked
                // [Serializable].
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                // The stream must be rewound, because Deserialize reads from the current position,
                // which is at the end after Serialize.
                ms.Position = 0;

                return (T)formatter.Deserialize(ms);
            }
        }
    }
}
