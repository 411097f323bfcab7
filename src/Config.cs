/// <summary>
/// Holds three fixed addresses as static read-only strings: an update check, online verification
/// and a host page.
/// </summary>
public class Config
{
    public Config()
    {
    }
    public static readonly string CheckUpdateUrl = "https://www.softhub.example/check.xml";
    public static readonly string OnlineVerifyUrl = "https://www.softhub.example/cpi/SoftRegist/verify";
    public static readonly string HostUrl = "https://www.softhub.example/verify.html";
}
