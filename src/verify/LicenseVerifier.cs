/*
 * Checks a licence string in stages: it must split into exactly two Base64 parts, and the
 * HMAC-SHA256 of the first part under the secret must equal the second before the first is read as
 * JSON. A well-signed licence is still refused unless it names this machine's grouped code, the
 * time check passes and any expiry lies ahead. Each refusal carries a Chinese reason.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace verify
{
    /// <summary>
    /// A licence is "payload.signature", both Base64: the payload is the JSON of LicenseData and
    /// the signature its HMAC-SHA256 under the secret.
    /// </summary>
    public class LicenseVerifier
    {
        private readonly string _secret;

        public LicenseVerifier(string secret)
        {
            _secret = secret;
        }

        public LicenseResult Verify(string license)
        {
            LicenseData data;
            try
            {
                // A null licence throws here, and that exception falls outside the FormatException
                // and JsonException filter below.
                var parts = license.Split('.');
                if (parts.Length != 2)
                {
                    return Refuse("授权码格式错误", false);
                }
                byte[] payload = Convert.FromBase64String(parts[0]);
                using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(_secret));
                // Invalid Base64 in either part raises FormatException, which the catch below
                // reports as a format error.
                if (!hmac.ComputeHash(payload).SequenceEqual(Convert.FromBase64String(parts[1])))
                {
                    return Refuse("授权码签名无效", false);
                }
                // The JSON is parsed only after its signature matches.
                data = JsonSerializer.Deserialize<LicenseData>(payload);
            }
            catch (Exception ex) when (ex is FormatException || ex is JsonException)
            {
                return Refuse("授权码格式错误", false);
            }

            // Type and dates are filled in even when a check below fails, so a refused licence
            // still reports them.
            var result = new LicenseResult { Type = data.Type, IssueDate = data.IssueDate, Expiry = data.Expiry };
            // The checks run in order (machine, clock, expiry), and only the first failure is
            // reported; an expired licence for another machine gives 授权码不属于本机.
            if (data.MachineCode != Fingerprint.instance.ComputeMachineHash(true))
            {
                result.Reason = "授权码不属于本机";
            }
            else if (!new EnhancedTimeAntiTamper().VerifyTime())
            {
                result.Reason = "系统时间被修改，授权无效";
            }
            else if (data.Expiry != null && data.Expiry < DateTime.Now)
            {
                result.Reason = "授权已过期";
            }
            else
            {
                result.IsValid = true;
                result.Reason = "授权有效";
            }
            return result;
        }

        /// <summary>
        /// No licence installed: the restricted trial, without an expiry.
        /// </summary>
        public LicenseResult FreeVerify()
        {
            return new LicenseResult { IsValid = false, Type = LicenseType.Trial, Expiry = null, Reason = "未安装授权，当前为免费试用版，部分功能受限" };
        }

        /// <summary>
        /// Every call here passes false, so each early refusal reports IsLegalSig false.
        /// </summary>
        private static LicenseResult Refuse(string reason, bool isLegalSig)
        {
            return new LicenseResult { IsValid = false, IsLegalSig = isLegalSig, Reason = reason };
        }

        /// <summary>
        /// System.Text.Json matches these names case-sensitively by default, and without a
        /// converter it reads Type as a number (0 Trial, 1 Standard).
        /// </summary>
        private class LicenseData
        {
            public string MachineCode { get; set; }
            public LicenseType Type { get; set; }
            public DateTime IssueDate { get; set; }
            public DateTime? Expiry { get; set; }
        }
    }
}
