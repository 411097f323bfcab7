/*
 * Crypter turns text into Base64 of DES ciphertext under fixed key and IV constants, and turns it
 * back again. InitClass verifies a license when it is built and keeps the outcome in a
 * LicenseCheckResult, while LicenseResult is the verifier's answer mapped to JSON names. The first
 * use of InitClass runs its static constructor, which builds one instance and starts a delayed
 * online check that then repeats on a timer. Each constructor and each CheckLicense call reloads
 * the local and online licenses from LicenseStore, verifies the online one when it is non-empty
 * and the local one otherwise, and falls back to a free check when no license is found.
 */
using wangka;

namespace verify
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.Json;
    using System.Text.Json.Serialization;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Web;

    /// <summary>
    /// 英文加密(类)：Encrypt(加密);Decrypt(解密)
    /// </summary>
    internal class Crypter
    {
        /// 8字节的密钥，可自己定义
        private const string KEY_64 = "YOUR_KEY";

        //加密向量，可自己定义
        private const string IV_64 = "YOUR_IV64";

        public static void WriteAllText(string filePath, string content)
        {
            // Files written here hold the Base64 text from Encode, so anyone reading them must go
            // through Decode, as ReadAllText below does.
            File.WriteAllText(filePath, Encode(content));
        }

        public static string ReadAllText(string filePath)
        {
            return Decode(File.ReadAllText(filePath));
        }

        public static string Encode(string data)
        {
            // 密钥
            byte[] key = Encoding.ASCII.GetBytes(KEY_64);

            // 向量
            byte[] iv = Encoding.ASCII.GetBytes(IV_64);

            // DES takes an 8-byte key and an 8-byte IV, so the ASCII bytes of both constants must
            // be 8 long each for CreateEncryptor and CreateDecryptor to accept them; the
            // provider's default mode and padding apply in both directions.
            var tDESCrypto = new DESCryptoServiceProvider();
            var ms = new MemoryStream();
            var cs = new CryptoStream(ms, tDESCrypto.CreateEncryptor(key, iv), CryptoStreamMode.Write);
            var sw = new StreamWriter(cs);
            sw.Write(data);
            sw.Flush();
            // FlushFinalBlock writes the padded last block; without it the end of the text would
            // be missing from the ciphertext.
            cs.FlushFinalBlock();
            sw.Flush();

            // GetBuffer can be longer than the data written, so only the first Length bytes are
            // encoded.
            return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
        }

        public static string Decode(string data)
        {
            // 密钥
            byte[] key = Encoding.ASCII.GetBytes(KEY_64);

            // 向量
            byte[] iv = Encoding.ASCII.GetBytes(IV_64);
            byte[] byEnc;

            try
            {
                byEnc = Convert.FromBase64String(data);
            }
            catch
            {
                // Text that is not valid Base64 gives null instead of an exception; a wrong key or
                // corrupt ciphertext still throws from ReadToEnd, so callers catch that
                // themselves.
                return null;
            }

            var tDESCrypto = new DESCryptoServiceProvider();
            var cs = new CryptoStream(new MemoryStream(byEnc), tDESCrypto.CreateDecryptor(key, iv), CryptoStreamMode.Read);
            return new StreamReader(cs).ReadToEnd();
        }
    }

    /// <summary>
    /// 验证结果
    /// </summary>
    public class LicenseCheckResult
    {
        public string MachineHash { get; set; }

        /// <summary>
        /// Decoded again on every read from the fingerprint's raw value.
        /// </summary>
        public string MachineHashRaw => Crypter.Decode(Fingerprint.instance.ComputeMachineHashRaw);

        public string locallic { get; set; }

        public string verifyLic { get; set; }

        /// <summary>
        /// 网上授权码
        /// </summary>
        public string onLineLicense { get; set; }

        public string Expiry { get; set; }

        public string Reason { get; set; }

        public bool IsValid { get; set; }

        /// <summary>
        /// 授权类型
        /// </summary>
        public LicenseType Type { get; internal set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LicenseCheckResult()
        {
        }
    }

    public class InitClass
    {
        public static string secret = "YOUR_LICENSE_SECRET";

        private System.Timers.Timer _timer;

        /// <summary>
        /// Runs once, before the first use of InitClass: it builds a throwaway instance, which runs
        /// a full license check with the current secret, and starts that instance's online check
        /// without awaiting it.
        /// </summary>
        static InitClass()
        {
            new InitClass().OnlineVerifyStartAsync();
        }

        /// <summary>
        /// 授权验证结果
        /// </summary>
        public LicenseCheckResult checkResult { get; private set; }

        /// <summary>
        /// 授权初始化类
        /// </summary>
        public InitClass(string secret = "")
        {
            // 初始化授权验证结果
            this.checkResult = new LicenseCheckResult();

            if (!string.IsNullOrEmpty(secret))
            {
                // A non-empty argument replaces the shared secret used by later CheckLicense calls
                // and default-built instances, while this constructor's verifier gets the argument
                // exactly as passed.
                InitClass.secret = secret;
            }
            // 创建授权存储器
            var store = new LicenseStore();

            // 加载本地授权许可证
            this.checkResult.locallic = store.LoadLocalLicense();

            // 加载在线授权许可证
            this.checkResult.onLineLicense = store.LoadOnLineLicense();

            // 确定要验证的授权许可证
            this.checkResult.verifyLic = !string.IsNullOrEmpty(this.checkResult.onLineLicense) ? this.checkResult.onLineLicense : this.checkResult.locallic;

            // 创建验证结果
            LicenseResult result = null;
            // Only null leads to the free check; an empty local license with no online license
            // still goes to Verify.
            if (this.checkResult.verifyLic != null)
            {
                // 创建验证器
                var verifier = new LicenseVerifier(secret);
                result = verifier.Verify(this.checkResult.verifyLic);
            }
            else
            {
                var verifier = new LicenseVerifier(secret);
                result = verifier.FreeVerify();
            }

            // 设置验证授权许可证
            this.checkResult.verifyLic = this.checkResult.verifyLic == null ? "免费试用版" : this.checkResult.locallic;

            // 设置机器指纹
            this.checkResult.MachineHash = Fingerprint.instance.ComputeMachineHash(true);

            // 设置验证结果
            this.checkResult.Expiry = result.Expiry.ToString();
            this.checkResult.Reason = result.Reason;
            this.checkResult.IsValid = result.IsValid;
            this.checkResult.Type = result.Type;
        }

        /// <summary>
        /// 启动在线验证，之后定时重复验证
        /// </summary>
        public async Task OnlineVerifyStartAsync()
        {
            try
            {

                // The first online check waits 30 seconds; any exception from it or from setting
                // up the timer is swallowed by the empty catch.
                await Task.Delay(30000);

                new OnlineVerify().OnLineVerifyMethod();
                // 10 * 24 * 60 * 60 * 1000 = 864,000,000 ms, so with AutoReset the online check
                // repeats every 10 days while the timer runs.
                _timer = new System.Timers.Timer(10 * 24 * 60 * 60 * 1000);
                _timer.Elapsed += (sender, e) =>
                {
                    new OnlineVerify().OnLineVerifyMethod();
                }; _timer.AutoReset = true;
                _timer.Start();



            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// 打印验证结果
        /// </summary>
        public bool CheckLicense(out string message)
        {
            // 创建授权存储器
            var store = new LicenseStore();
            // 加载本地授权许可证
            this.checkResult.locallic = store.LoadLocalLicense();
            // 加载在线授权许可证
            this.checkResult.onLineLicense = store.LoadOnLineLicense();
            // 确定要验证的授权许可证
            this.checkResult.verifyLic = !String.IsNullOrEmpty(this.checkResult.onLineLicense) ? this.checkResult.onLineLicense : this.checkResult.locallic;
            // 创建验证结果
            LicenseResult result = null;
            // Same selection as the constructor, but it always verifies with the shared secret.
            if (this.checkResult.verifyLic != null)
            {
                // 创建验证器
                var verifier = new LicenseVerifier(InitClass.secret);
                result = verifier.Verify(this.checkResult.verifyLic);
            }
            else
            {
                var verifier = new LicenseVerifier(InitClass.secret);
                result = verifier.FreeVerify();
            }
            // 设置验证授权许可证
            this.checkResult.verifyLic = this.checkResult.verifyLic == null ? "免费试用版" : this.checkResult.locallic;
            // 设置机器指纹
            this.checkResult.MachineHash = Fingerprint.instance.ComputeMachineHash(true);
            // 设置验证结果
            this.checkResult.IsValid = result.IsValid;
            // A DateTime? with no value becomes an empty string here, which LicenseChecker reads
            // as no expiry date; a set value is written in the current culture's format and parsed
            // back the same way.
            this.checkResult.Expiry = result.Expiry.ToString();
            this.checkResult.Reason = result.Reason;
            this.checkResult.Type = result.Type;
            // The message shows the local license, or the free trial label when it is null, even
            // when the online license was the one verified.
            message = "机器码:" + Fingerprint.instance.ComputeMachineHash(true) + "\r\n";
            message += "授权码:" + (this.checkResult.locallic == null ? "免费试用版" : this.checkResult.locallic) + "\r\n";
            message += "到期时间:" + this.checkResult.Expiry + "\r\n";
            message += this.checkResult.Reason;
            return this.checkResult.IsValid;
        }
    }

    /// <summary>
    /// 许可证验证结果类
    /// </summary>
    public class LicenseResult
    {
        /// <summary>
        /// 验证是否有效
        /// </summary>
        [JsonPropertyName("IsValid")]
        public bool IsValid { get; set; }  // 注意：必须是 public

        /// <summary>
        /// 验证原因
        /// </summary>
        [JsonPropertyName("Reason")]
        public string Reason { get; set; }

        /// <summary>
        /// Defaults to true, so a JSON answer without this field reads as a legal signature.
        /// </summary>
        [JsonPropertyName("IsLegalSig")]
        public bool IsLegalSig { get; set; } = true;

        /// <summary>
        /// 授权类型
        /// </summary>
        [JsonPropertyName("Type")]
        public LicenseType Type { get; set; }

        [JsonPropertyName("IssueDate")]
        public DateTime IssueDate { get; set; }

        [JsonPropertyName("Expiry")]
        public DateTime? Expiry { get; set; }
    }
}
