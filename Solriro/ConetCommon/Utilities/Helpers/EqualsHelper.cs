using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace ConetCommon.Utilities.Helpers
{
    /// <summary>
    /// 値比較
    /// </summary>
    public static class EqualsHelper
    {
        /// <summary>
        /// 2つのオブジェクトの値が等しいかを判定する. Both are written with the DataContractSerializer
        /// and the results compared, so every data member counts, not the references.
        /// </summary>
        /// <returns>等しい場合true</returns>
        public static bool ValueEquals<T>(T a, T b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }

            if (a.GetType() != b.GetType())
            {
                return false;
            }

            return ToBytes(a).SequenceEqual(ToBytes(b));
        }

        private static byte[] ToBytes(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(obj.GetType()).WriteObject(stream, obj);
                return stream.ToArray();
            }
        }
    }
}
