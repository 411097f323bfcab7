using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.Json;

namespace verify
{
    /// <summary>
    /// Asks the licence server about this machine: a granted licence is stored as the online
    /// licence, a refusal removes it, and an unreachable server changes nothing.
    /// </summary>
    public class OnlineVerify
    {
        public void OnLineVerifyMethod()
        {
            try
            {
                var store = new LicenseStore();
                using var client = new WebClient();
                byte[] answer = client.UploadValues(Config.OnlineVerifyUrl, new NameValueCollection
                {
                    { "machineCode", Fingerprint.instance.ComputeMachineHash(true) },
                    { "license", store.LoadLocalLicense() ?? "" }
                });
                var result = JsonSerializer.Deserialize<Answer>(Encoding.UTF8.GetString(answer));
                if (!string.IsNullOrEmpty(result.License))
                {
                    store.SaveOnLineLicense(result.License);
                }
                else if (!result.IsValid)
                {
                    store.RemoveOnLineLicense();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("在线验证失败: " + ex.Message);
            }
        }

        private class Answer : LicenseResult
        {
            public string License { get; set; }
        }
    }
}
