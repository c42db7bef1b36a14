using System.IO;
using System.Runtime.Serialization;

namespace ConetCommon.Utilities.Helpers
{
    /// <summary>
    /// ディープコピー. The object is written and read back with the DataContractSerializer, so
    /// [DataContract] types copy their data members (shared references stay shared with
    /// IsReference) and [Serializable] types copy their fields.
    /// </summary>
    public static class DeepCopyHelper
    {
        /// <summary>
        /// ディープコピーを作成する
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="source">コピー元</param>
        /// <returns>コピー. コピー元がnullの場合はdefault</returns>
        public static T DeepCopy<T>(T source)
        {
            if (source == null)
            {
                return default(T);
            }

            var serializer = new DataContractSerializer(source.GetType());
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, source);
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}
