using System.Linq;
using System.Security.Cryptography;

namespace ConetCommon.Utilities.Helpers
{
    /// <summary>
    /// ワンタイムコード. The request code is a random number shown to the user. The algorithm
    /// that turns it into an initialize code belongs to the maker and is not part of this
    /// program, so no initialize code is accepted.
    /// </summary>
    public class OnetimeCodeHelper
    {
        private string requestCode;

        /// <summary>
        /// リクエストコードを取得する. The code is made once per instance, so every read shows the same code.
        /// </summary>
        /// <param name="length">桁数</param>
        public string GetRequestCode(int length)
        {
            if (requestCode == null || requestCode.Length != length)
            {
                var bytes = new byte[length];
                using (var rng = RandomNumberGenerator.Create())
                {
                    rng.GetBytes(bytes);
                }

                requestCode = new string(bytes.Select(b => (char)('0' + b % 10)).ToArray());
            }

            return requestCode;
        }

        /// <summary>
        /// 初期化コードを検証する
        /// </summary>
        /// <returns>常にfalse (検証アルゴリズムはこのプログラムに含まれない)</returns>
        public bool ValidInitCode(int reqCodeLength, int otpDay, int productId, string code)
        {
            return false;
        }
    }
}
