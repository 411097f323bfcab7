/*
 * Backs up and restores IPv4 routes from two sources: the live forwarding table, read and written
 * through iphlpapi, and the persistent routes kept as registry values. Both are stored as JSON
 * through IniHelper. FullBackupRoutes and FullRestore use keys suffixed with a name.
 * FullSaveRoutes writes the fixed keys "ActiveRoutes" and "RegistryRoutes", which RecoverRouter
 * reads back. A restore clears existing routes before adding saved ones. RecoverRouter instead
 * re-adds only the routes through a saved adapter's gateway, plus a configured CIDR list, retrying
 * until those routes appear in the live table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using wangka;
using wangka.Models;
public class NewRouteBackupRestore
{
    #region API 声明
    /// <summary>
    /// The persistent routes are read from this key, the key is deleted when cleaning, and it is
    /// recreated on restore.
    /// </summary>
    private const string REGISTRY_ROUTE_KEY = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters\PersistentRoutes";
    /// <summary>
    /// Rows with protocol 2 are skipped when the table is cleared. Restored rows are marked with
    /// protocol 3.
    /// </summary>
    private const int MIB_IPPROTO_LOCAL = 2;
    private const int MIB_IPPROTO_NETMGMT = 3; // 静态路由

    /// <summary>
    /// This function is called twice: once with a null buffer to learn the size, then again to fill
    /// the buffer.
    /// </summary>
    [DllImport("iphlpapi.dll", SetLastError = true)]
    private static extern uint GetIpForwardTable(
        IntPtr pIpForwardTable,
        ref int pdwSize,
        bool bOrder);

    [DllImport("iphlpapi.dll", SetLastError = true)]
    private static extern uint CreateIpForwardEntry(
        ref MIB_IPFORWARDROW pRoute);

    [DllImport("iphlpapi.dll", SetLastError = true)]
    private static extern uint DeleteIpForwardEntry(
        ref MIB_IPFORWARDROW pRoute);
    #endregion

    #region 公共方法
    public static void FullBackupRoutes(string name)
    {
        // The live table and the registry routes are saved under "ActiveBackup"+name and
        // "RegistryBackup"+name. Passing false leaves the registry untouched.
        var rows = GetIpRowRouteTable();
        IniHelper.defaultInstance.MapToFile(rows, "ActiveBackup" + name);
        var rInfo = GetRegistryRoutesAndClean(false);
        IniHelper.defaultInstance.MapToFile(rInfo, "RegistryBackup" + name);
        Console.WriteLine($"备份完成，路由{rows.Count}+{rInfo.Count}条");
    }
    public static void FullRestore(string name)
    {
        // Existing routes are removed first, so re-adding saved rows does not fail with "already
        // exists" (5010). The success and error counts from the active restore are discarded.
        DeleteAllRegistryRoutes();
        DeleteAllActiveRoutes();

        RestoreRegistryRoutes(IniHelper.defaultInstance.MapFromFile<List<Route>>("RegistryBackup"+ name) ?? new List<Route>());
        RestoreActiveRoutes(IniHelper.defaultInstance.MapFromFile<List<MIB_IPFORWARDROW>>("ActiveBackup" + name) ?? new List<MIB_IPFORWARDROW>(),out var s,out var e);
    }

   
    public static void FullSaveRoutes()
    {
        // 备份活动路由表
        BackupActiveRoutes();

        // 备份PersistentRoutes注册表
        BackupRegistryRoutes();
    }
    public static void DeleteAllRegistryRoutes()
    {
        var entries = GetRegistryRoutesAndClean(true);
        foreach(var e in entries)
        {
            string cmd = $"route delete {SafeArg(e.Destination)} mask {SafeArg(e.Mask)} {SafeArg(e.Gateway)} -p";
            CommandExe.getInstance.ExecuteCommand(cmd);
        }
    }
    public static void DeleteAllActiveRoutes()
    {
       
        try
        {
            var table = GetIpRowRouteTable();

            int success = 0;
            int failCount = 0;

            foreach (var row in table)
            {
                // 跳过系统路由（根据协议类型过滤）
                if (row.dwForwardProto == MIB_IPPROTO_LOCAL) continue;

                // Every other row is deleted through the API. Success and failure counts are
                // logged instead of stopping at the first error.
                if (DeleteRoute(row))
                    success++;
                else
                    failCount++;
            }

            Log.LogResult($"已删除{success}条路由，失败{failCount}条");
        }
        catch (Exception ex)
        {
            Log.LogError("删除路由时发生错误: " + ex.Message);
        }
    }
    #endregion

    #region 备份功能
    static void BackupActiveRoutes()
    {
        // 获取活动路由表
        var routes = GetIpRowRouteTable();

        // 序列化保存
        IniHelper.defaultInstance.MapToFile(routes, "ActiveRoutes");
        // Write leaves the line open, and BackupRegistryRoutes finishes it with the registry
        // count.
        Console.Write($"活动路由表已备份: {routes.Count}+");
    }

    static void BackupRegistryRoutes()
    {
        var entries = GetRegistryRoutesAndClean(false);
        IniHelper.defaultInstance.MapToFile(entries, "RegistryRoutes");
        Console.WriteLine($"{entries.Count}条配置");
    }

    public static List<Route> GetRegistryRoutesAndClean(bool isNeedCleanRegistry)
    {
        List<Route> entries = new List<Route>();

        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_ROUTE_KEY))
        {
            // A missing key returns an empty list before any reading or cleaning happens.
            if (key == null) return entries; // 注册表项不存在

            try
            {
                using (RegistryKey localMachine = Registry.LocalMachine)
                {
                    using (RegistryKey routesKey = localMachine.OpenSubKey(REGISTRY_ROUTE_KEY))
                    {
                        if (routesKey == null) return entries;

                        // 遍历所有值
                        foreach (string valueName in routesKey.GetValueNames())
                        {
                            // RestoreRegistryRoutes writes the route into the value name with
                            // empty data. When the data is empty, the name is parsed instead.
                            var value = routesKey.GetValue(valueName) as string;
                            if (string.IsNullOrEmpty(value))
                            {
                                value = valueName;
                            }
                            // 解析路由格式: 目标IP,掩码,网关,跃点,接口
                            Route entry = ParseRouteData(value);
                            if (entry != null)
                            {
                                entries.Add(entry);
                            }
                        }

                        // 可选：删除原始注册表项
                        if (isNeedCleanRegistry)
                        {
                            // The whole key is deleted only after all of its values have been read
                            // into entries. A failure here is logged and the entries are still
                            // returned.
                            try { localMachine.DeleteSubKeyTree(REGISTRY_ROUTE_KEY); }
                            catch (Exception ex) {  Console.WriteLine("删除子项失败: " + ex.Message); }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("读取注册表失败: " + ex.Message);
            }
        }

        return entries;
    }

    static Route ParseRouteData(string routeData)
    {
        var parts = routeData.Split(',');
        if (parts.Length < 4)
            return null;

        return new Route
        {
            Destination = parts[0],
            Mask = parts[1],
            Gateway = parts[2],
            Metric = int.TryParse(parts[3], out int metric) ? metric : 0,
            Interface = parts.Length >= 5 ? parts[4] : null
        };

    }
    #endregion

    #region 还原功能
    /// <summary>
    /// CreateSubKey opens the key or creates it. Each entry is added live with route add -p and
    /// then recorded as a value in the name form that ParseRouteData reads. Interface is not
    /// written. The returned count includes every entry, whatever the command's outcome.
    /// </summary>
    public static int RestoreRegistryRoutes(List<Route> entries)
    {
        int restored = 0;

        // 还原到注册表
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REGISTRY_ROUTE_KEY))
        {
            foreach (var entry in entries)
            {
                // 执行route add命令以确保路由已添加
                CommandExe.getInstance.ExecuteCommand($"route add -p {SafeArg(entry.Destination)} mask {SafeArg(entry.Mask)} {SafeArg(entry.Gateway)} metric {entry.Metric}");

                // 构建注册表值
                string valueName = $"{entry.Destination},{entry.Mask},{entry.Gateway},{entry.Metric}";

                key.SetValue(valueName, "", RegistryValueKind.String);
                restored++;
            }
        }

        return restored;
    }

    public static void RestoreActiveRoutes(List<MIB_IPFORWARDROW> ipRows, out int successCount, out int errorCount)
    {
        successCount = 0;
        errorCount = 0;

        foreach (var row in ipRows)
        {
            try
            {
                // Each row is re-added as a management-created route with age 0, and the original
                // row is kept for the log message.
                MIB_IPFORWARDROW newRow = row;
                // 设置必要字段
                newRow.dwForwardProto = MIB_IPPROTO_NETMGMT;
                newRow.dwForwardAge = 0;

                // 执行路由添加
                uint result = CreateIpForwardEntry(ref newRow);
                var route = row.ConvertToRoute();
                if (result == 0)
                {
                    successCount++;
                }
                else
                {
                    errorCount++;
                    Log.LogError($"路由创建失败: {route.Destination}/{route.CIDR}  - {GetRouteError(result)}");
                }
            }
            catch (Exception ex)
            {
                errorCount++;
                Log.LogError("路由还原异常: " + ex.Message);
            }
        }
    }

    #endregion

    #region 核心API操作
    public static List<MIB_IPFORWARDROW> GetIpRowRouteTable()
    {
        int bufferSize = 0;
        uint ret = GetIpForwardTable(IntPtr.Zero, ref bufferSize, false);

        // The sizing call reports 122 together with the needed size. A result of 0 is also
        // accepted; any other code throws.
        if (ret != 0 && ret != 122) // 122 = ERROR_INSUFFICIENT_BUFFER
            throw new Win32Exception((int)ret);

        // The buffer is always released in finally, including when the second call throws.
        IntPtr buffer = Marshal.AllocCoTaskMem(bufferSize);
        try
        {
            // true asks the API for a sorted table.
            ret = GetIpForwardTable(buffer, ref bufferSize, true);
            if (ret != 0)
                throw new Win32Exception((int)ret);


            // The buffer starts with a 4-byte row count, followed by that many MIB_IPFORWARDROW
            // structures back to back.
            int count = Marshal.ReadInt32(buffer);
            IntPtr current = buffer + 4;
            List<MIB_IPFORWARDROW> retList = new List<MIB_IPFORWARDROW>();
            for (int i = 0; i < count; i++)
            {
                retList.Add(Marshal.PtrToStructure<MIB_IPFORWARDROW>(current));
                current += Marshal.SizeOf<MIB_IPFORWARDROW>();
            }
            return retList;
        }
        finally
        {
            Marshal.FreeCoTaskMem(buffer);
        }
    }

    

    static bool DeleteRoute(MIB_IPFORWARDROW ipRow)
    {
        try
        {
            uint result = DeleteIpForwardEntry(ref ipRow);
            if (result != 0)
            {
                // The API's nonzero return code is logged with the destination, and false lets the
                // caller count a failure.
                Log.LogError($"删除失败: {ipRow.ConvertToRoute().Destination} - 错误代码: {result}");
                return false;
            }
            return true;
        }
        catch (Exception ex)
        {
            Log.LogError($"删除异常: {ipRow.ConvertToRoute().Destination} - {ex.Message}");
            return false;
        }
    }

    
    static string GetRouteError(uint errorCode)
    {
        // Windows 错误码参考: https://learn.microsoft.com/en-us/windows/win32/debug/system-error-codes
        switch (errorCode)
        {
            case 1168: return "路由未找到"; // ERROR_NOT_FOUND
            case 5: return "访问被拒绝"; // ERROR_ACCESS_DENIED
            case 5010: return "路由已存在"; // ERROR_OBJECT_ALREADY_EXISTS
            // Unmapped codes are shown in hexadecimal; for example, 87 becomes "错误 0x00000057".
            default: return $"错误 0x{errorCode:X8}";
        }
    }

    internal static string SafeArg(string value) => Regex.Replace(value ?? "", @"[^0-9A-Za-z.:%/\-]", "");
    #endregion
    /// <summary>
    /// 恢复路由信息
    /// </summary>
    /// <param name="outOrInner">内网还是外网</param>
    /// <returns></returns>
    public static async Task RecoverRouter(string outOrInner)
    {
        // These are the fixed-key backups written by FullSaveRoutes, plus the adapter saved under
        // "outer" or "inner".
        var activeBackups = IniHelper.defaultInstance.MapFromFile<List<MIB_IPFORWARDROW>>("ActiveRoutes");
        var registryBackups = IniHelper.defaultInstance.MapFromFile<List<Route>>("RegistryRoutes");
        var savedAdapter = IniHelper.defaultInstance.MapFromFile<AdapterConfigInfos>(outOrInner);
        // Only live rows and registry entries whose gateway equals the saved adapter's default
        // gateway are restored.
        RestoreActiveRoutes(activeBackups.Where(x => x.ConvertToRoute().Gateway == savedAdapter.defaultGateWay).ToList(), out var success, out var error);
        Console.WriteLine($"{(outOrInner == "outer" ? "外网" : "内网")} 正在还原路由，已成功{success}条，失败{error}条……请勿关闭，正在还原剩余路由");
        var successRegistry = RestoreRegistryRoutes(registryBackups.Where(x => x.Gateway == savedAdapter.defaultGateWay).ToList());
        Console.WriteLine($"{(outOrInner == "outer" ? "外网" : "内网")} 正在还原路由，已成功{successRegistry}条……请勿关闭，正在还原剩余路由");
        var routes = IniHelper.defaultInstance.Read("routes", outOrInner,"").Split('|').Where(x => !string.IsNullOrEmpty(x)).ToList();
        if (outOrInner == "inner")
        {
            // The inner side falls back to three private ranges when no list is configured. The
            // outer side has no default and returns at the next check.
            if (routes.Count == 0 || (string.IsNullOrEmpty(routes[0]) && routes.Count == 1) )
            {
                routes.Add("10.0.0.0/8");
                routes.Add("172.16.0.0/12");
                routes.Add("192.168.0.0/16");
            }
        }
        if (routes.Count == 0 || (string.IsNullOrEmpty(routes[0]) && routes.Count == 1))
        {
            Console.WriteLine((outOrInner == "outer" ? "外网" : "内网") + "路由配置完成！");
            return;
        }

        var gateway = savedAdapter.defaultGateWay;
        
        // Up to ten rounds run. The first round deletes each destination before adding it. Every
        // round then checks the live table and stops once all destinations are present. If they
        // never all appear, the loop ends after ten rounds.
        for(int i = 0; i < 10; i++)
        {
            foreach (var route in routes)
            {
                if (string.IsNullOrWhiteSpace(route)) continue;

                var parts = route.Split('/');
                if (parts.Length != 2) continue;


                // Entries without exactly one '/' are skipped, but a non-numeric prefix length
                // makes int.Parse throw.
                int cidr = int.Parse(parts[1]);
                var mask = SubnetMaskConverter.ConvertCidrToMask(cidr);
                if (i == 0)
                {
                    await CommandExe.getInstance.ExecuteCommand($"route delete {SafeArg(parts[0])} mask {mask}");
                    // After each delete there is a 500 ms pause before the add for the same
                    // destination.
                    Task.Delay(500).Wait();
                }
                CommandExe.getInstance.ExecuteCommand($"route add {SafeArg(parts[0])} mask {mask} {SafeArg(gateway)}");
            }
            var finalRoutes = GetIpRowRouteTable().Select(x => x.ConvertToRoute()).ToList();
            if (routes.All(r =>
            {
                var parts = r.Split('/');
                return finalRoutes.Any(x => x.Destination == parts[0]);
            }))
            {
                break;
            }
            // Rounds are 3 seconds apart, so a full run of ten rounds adds about 30 seconds of
            // waiting.
            Thread.Sleep(3000);
        }
        Console.WriteLine((outOrInner == "outer" ? "外网" : "内网") + " 路由配置完成！！");
    }
}
