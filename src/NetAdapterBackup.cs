/*
 * Takes snapshots of network adapters through WMI, stores them as JSON in the shared IniHelper
 * store, and replays them onto the machine. A replay enables or disables each adapter and applies
 * DHCP or static addresses, the gateway and DNS servers. If the static WMI calls report a nonzero
 * result, netsh commands are used instead. BreakAdapter and RecoverAdapt build a one-item list and
 * reuse the same replay. RecoverAdapt loads the single adapter saved under an "outer" or "inner"
 * key and may ask the user before replacing its static address with DHCP.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Sunny.UI;
using wangka;
using wangka.Models;
using wangka.Pages;

public class NetAdapterBackup
{
    /// <summary>
    /// All adapters are saved, disabled ones included, so a restore can also switch adapters back
    /// off. Errors are only logged.
    /// </summary>
    public static void BackupAdapters(string fileName)
    {
        try
        {
            var adapters = GetAllAdapters();
            IniHelper.defaultInstance.MapToFile(adapters, fileName);
            Console.WriteLine($"总共有 {adapters.Count} 个网卡配置,成功备份{adapters.Count(x => x.WasEnabled)}个");
        }
        catch (Exception ex)
        {
            Console.WriteLine("备份失败: " + ex.Message + ex.StackTrace);
        }
    }
    public static List<AdapterConfigInfos> GetAllAdapters()
    {
        return GetAdapters("SELECT * FROM Win32_NetworkAdapter");
    }
    public static List<AdapterConfigInfos> GetAllEnabledAdapters(bool onlyEnabled = true)
    {
        // Passing false gives the same unfiltered query as GetAllAdapters.
        if (onlyEnabled)
        {
            return GetAdapters("SELECT * FROM Win32_NetworkAdapter WHERE NetEnabled = true");
        }
        else
        {
            return GetAdapters("SELECT * FROM Win32_NetworkAdapter");
        }
    }
    public static List<AdapterConfigInfos> GetAllPhysicalAdapters()
    {
        // Only physical adapters are kept, and devices whose PNP device ID starts with ROOT are
        // excluded.
        return GetAdapters(@"
    SELECT * FROM Win32_NetworkAdapter 
    WHERE PhysicalAdapter = TRUE 
    AND NOT PNPDeviceID LIKE 'ROOT\\%'");
    }
    private static List<AdapterConfigInfos> GetAdapters(string query)
    {
        var adapters = new List<AdapterConfigInfos>();
        try
        {
            using var searcher = new ManagementObjectSearcher(query);
            foreach (ManagementObject adapter in searcher.Get())
            {
                // Each adapter is read on its own, so one that fails is logged and skipped.
                try
                {
                    // Rows without a GUID are skipped, since restore looks adapters up by GUID and
                    // MAC.
                    if (string.IsNullOrEmpty(adapter["GUID"] as string)) continue;
                    // A null NetEnabled makes this cast throw, which the per-adapter catch logs
                    // before moving on to the next adapter.
                    bool isEnabled =  (bool)adapter["NetEnabled"];
                    var config = new AdapterConfigInfos();
                    config.Guid = adapter["GUID"] as string;
                    config.WasEnabled = isEnabled;
                    // A missing connection status is stored as 0.
                    config.OriginalState = Convert.ToUInt32(adapter["NetConnectionStatus"] ?? 0);
                    config.netConnectionId = adapter["NetConnectionID"]?.ToString();
                    config.deviceName = adapter["Name"]?.ToString();
                    config.MAC = adapter["MACAddress"]?.ToString();
                    // Only enabled adapters that have a matching configuration object get their
                    // details filled in. When conf is not null, WaitForGetAdapterInfo replaces
                    // config through its out parameter.
                    if(isEnabled)
                    using (var conf = UtilsAdapter.FindConfigByMAC(config.Guid, config.MAC))
                    {
                        if (conf != null)
                            UtilsAdapter.WaitForGetAdapterInfo(adapter, out config,1);
                    }
                    adapters.Add(config);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("读取网卡 " + adapter["GUID"] + " 失败: " + ex.Message);
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("GetAllAdapters失败: " + ex.Message + ex.StackTrace);
        }
        return adapters;
    }
    public static void RestoreAdapters(string KeyName)
    {
        // MapFromFile never returns null, so a missing key shows up as an empty list and ends the
        // restore early.
        var data = IniHelper.defaultInstance.MapFromFile<List<AdapterConfigInfos>>(KeyName);
        if (data.Count == 0)
        {
            Console.WriteLine("无备份文件！");
            return;
        }

        try
        {
            RestoreAdapters(data);
            Console.WriteLine("网卡配置恢复完成");
        }
        catch (Exception ex)
        {
            Console.WriteLine("恢复失败: " + ex.Message + ex.StackTrace);
        }
    }

    public static async Task BreakAdapter(AdapterConfigInfos adapter)
    {
        // The adapter's details are refreshed first. Nothing happens if it is not found or is
        // already disabled.
        adapter = UtilsAdapter.GetAdapterInfo(adapter);
        if (adapter == null || !adapter.WasEnabled) return ;
        //禁用网卡
        if (adapter != null)
        {
            // Clearing WasEnabled sends the adapter down the disable branch of RestoreAdapters,
            // which runs on a worker thread.
            await Task.Run(() =>
            {
                adapter.WasEnabled = false;
                RestoreAdapters(new List<AdapterConfigInfos>() { adapter });
            });
        }
            
    }
    public static void RestoreAdapters(List<AdapterConfigInfos> backupData)
    {
        foreach (var config in backupData)
        {
            // Each adapter has its own try block, so one failure is logged and the rest of the
            // list still runs.
            try
            {
                var mo = UtilsAdapter.FindAdapterByMAC(config.Guid, config.MAC);
                if (mo == null)
                {
                    Console.WriteLine($"网卡 {config.MAC}  {config.netConnectionId} {config.Guid}不存在");
                    continue;
                }
                if (config.WasEnabled) //打开网卡
                {
                    // The adapter is enabled only when it is currently off, and the code waits for
                    // it to become ready before it looks up its configuration object.
                    if ((bool)mo["NetEnabled"] == false)
                    {
                        UtilsAdapter.InvokeWmiMethod(mo, "Enable");
                        UtilsAdapter.WaitForAdapterReady(mo, 10);
                    }
                    // The configuration object is fetched after enabling, so it belongs to the
                    // now-active adapter.
                    var conf = UtilsAdapter.FindConfigByMAC(config.Guid, config.MAC);
                    if (config.DHCPEnabled)
                    {
                        UtilsAdapter.InvokeWmiMethod(conf, "EnableDHCP");
                    }
                    else
                    {
                        Thread.Sleep(800);
                        // EnableStatic receives parallel arrays of addresses and masks; with no
                        // saved addresses it receives a one-element array holding null. Its return
                        // code is added to the SetGateways code below, so any nonzero sum triggers
                        // the netsh path.
                        uint results = UtilsAdapter.InvokeWmiMethod(conf, "EnableStatic",
                        config.IPAddresses.Count > 0 ? new object[] { config.IPAddresses.Select(x => x.Address).ToArray(), config.IPAddresses.Select(x => x.SubnetMask).ToArray() } : new object[1]);
                        // The gateway is set with metric 1. Without a saved gateway, a one-element
                        // array holding null is passed instead.
                        results += UtilsAdapter.InvokeWmiMethod(conf, "SetGateways", !string.IsNullOrEmpty(config.defaultGateWay) ? new object[] { new[] { config.defaultGateWay }, new[] { (uint)1 }, 1 } : new object[1]);
                        
                        if (results != 0)
                        {
                            foreach (var ip in config.IPAddresses)
                            {
                                // Addresses containing ':' are IPv6 and are skipped, so netsh only
                                // sets IPv4 addresses.
                                if (!ip.Address.Contains(":"))
                                {
                                    string ipCmd = "";
                                    if (!string.IsNullOrEmpty(config.defaultGateWay))
                                    {
                                        ipCmd = $"netsh interface ipv4 set address name=\"{SafeName(config.netConnectionId)}\" static {SafeArg(ip.Address)} {SafeArg(ip.SubnetMask)} {SafeArg(config.defaultGateWay)}";
                                    }
                                    else
                                    {
                                        ipCmd = $"netsh interface ip set address name=\"{SafeName(config.netConnectionId)}\" static {SafeArg(ip.Address)}  {SafeArg(ip.SubnetMask)}";
                                    }
                                    Console.WriteLine(ipCmd);
                                    CommandExe.getInstance.ExecuteCommand(ipCmd);
                                }
                            }
                        }

                    }
                    // DNS servers are applied on both the DHCP and static paths, but only when the
                    // saved list is not empty.
                    if (config.DNSServers.Any())
                    {
                        UtilsAdapter.InvokeWmiMethod(conf, "SetDNSServerSearchOrder", new object[] { config.DNSServers.ToArray() });
                    }
                }
                else
                {
                    // The adapter is disabled twice: by connection name through netsh, then
                    // through the WMI Disable method.
                    DisableAdapter(mo["NetConnectionID"].ToString());
                    UtilsAdapter.InvokeWmiMethod(mo, "Disable");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("恢复 " + config.Guid + " 失败: " + ex.Message);
            }
        }
    }
    static void DisableAdapter(string adapterName)
    {
        CommandExe.getInstance.ExecuteCommand($"netsh interface set interface \"{SafeName(adapterName)}\" admin=disable");
    }
    public static async Task RecoverAdapt( string outOrInner,bool showDialog)
    {
        // The adapter saved under the given key is loaded. A static setup, meaning a gateway plus
        // at least one address, is kept unless the user agrees to switch. Without a dialog, a
        // static setup is always kept.
        var data = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>(outOrInner);
        var isAuto = true;
        if (!string.IsNullOrEmpty(data.defaultGateWay) && data.IPAddresses.Count > 0)
        {
            isAuto = false;
            if (showDialog)
            {
                // Refusals are counted in section "Recover" under key+Ipv4s. At a count of 4, the
                // dialog still shows and a refusal stores 5. From then on, no dialog appears and
                // the static address stays.
                string declineCount = IniHelper.defaultInstance.Read("Recover", outOrInner + data.Ipv4s, "0");
                if (int.TryParse(declineCount, out var check) && check < 5)
                {
                    string title = $"【{(outOrInner == "outer" ? "外网" : "内网")}】IP地址即将变更！";
                    // When the dialog returns true, isAuto stays true and the adapter is switched
                    // to DHCP.
                    isAuto = UIMessageBox.ShowMessageDialog2(title, $"是否取消原IP地址：{data.Ipv4s}，将【{(outOrInner == "outer" ? "外网" : "内网")}】设置为自动获取IP？", UINotifierType.Ask, false, UIMessageDialogButtons.Ok, 0);
                    if (!isAuto)
                    {
                        if (declineCount == null) { declineCount = "0"; }
                        declineCount = (int.Parse(declineCount) + 1).ToString();
                        IniHelper.defaultInstance.Write("Recover", outOrInner + data.Ipv4s, declineCount);
                    }
                }
                
            }
        }
        if (isAuto)
        {
            data.DHCPEnabled = true;
        }
        // WasEnabled is forced on so the replay takes the enable branch. The result is then passed
        // with the key to UtilsAdapter.WriteAdapter.
        data.WasEnabled = true;
        RestoreAdapters(new List<AdapterConfigInfos>() { data });
        UtilsAdapter.WriteAdapter(data, outOrInner);
    }

    /// <summary>
    /// Removing double quotes keeps the name inside its quoted netsh argument; for example, Eth"0
    /// becomes Eth0, and null becomes "".
    /// </summary>
    static string SafeName(string value) => (value ?? "").Replace("\"", "");

    static string SafeArg(string value) => NewRouteBackupRestore.SafeArg(value);
}
