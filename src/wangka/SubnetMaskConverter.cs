/*
 * Converts between IPv4 subnet masks and prefix lengths. TryConvertMaskToCidr accepts a bare
 * prefix 0–32 or a dotted mask, packs the bytes into a big-endian word, rejects non-contiguous
 * masks and counts the one bits. ConvertCidrToMask shifts an all-ones word.
 */
using System;
using System.Net;

namespace wangka
{
    public class SubnetMaskConverter
    {
        // 尝试将掩码转换为CIDR，成功返回true并输出CIDR，失败返回false
        public static bool TryConvertMaskToCidr(string subnetMask, out int cidr)
        {
            // Every false return leaves cidr at -1.
            cidr = -1;
            if (string.IsNullOrWhiteSpace(subnetMask))
            {
                return false;
            }

            // 移除可能的空白字符
            subnetMask = subnetMask.Trim();

            // 情况1: 已经是CIDR格式 (如 "24", "8", "0")
            if (int.TryParse(subnetMask, out int parsedCidr) && parsedCidr >= 0 && parsedCidr <= 32)
            {
                // IPAddress.TryParse also accepts bare numbers, so this check runs first. Values
                // above 32 fall through and are parsed as an address.
                cidr = parsedCidr;
                return true;
            }

            // 情况2: 标准IPv4点分十进制掩码 (如 "255.255.255.0")
            if (IPAddress.TryParse(subnetMask, out IPAddress? ipAddress))
            {
                // 确保是IPv4地址
                if (ipAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    return false; // 不支持IPv6掩码
                }

                // 将IP地址转换为32位整数
                byte[] ipBytes = ipAddress.GetAddressBytes();
                uint maskInt = (uint)(ipBytes[0] << 24 | ipBytes[1] << 16 | ipBytes[2] << 8 | ipBytes[3]);

                // 检查这是不是一个有效的、连续的子网掩码
                if (!IsContinuousMask(maskInt))
                {
                    return false; // 非连续掩码（如255.255.0.255）无法转换为CIDR
                }

                // 计算掩码中1的个数，即为CIDR
                cidr = CountSetBits(maskInt);
                return true;
            }

            // 情况3: 其他格式无法识别
            return false;
        }

        // 辅助方法：检查判断是否为有效的连续子网掩码（例如 11111111 11111111 00000000 00000000）
        private static bool IsContinuousMask(uint mask)
        {
            // 如果掩码是0，表示不子网划分（CIDR /0），这也是有效的
            if (mask == 0) return true;

            // 检查掩码是否有形如 1...10...0 的二进制结构：
            // 按位取反后的低位全为1，加1后与其按位与应为0
            return (~mask & (~mask + 1)) == 0;
        }

        // 辅助方法：计算整数中设置为1的位数
        private static int CountSetBits(uint n)
        {
            int count = 0;
            while (n != 0)
            {
                // Clears the lowest set bit, so 0xFFFFFF00 takes 24 passes.
                n &= (n - 1);
                count++;
            }
            return count;
        }

        // 将CIDR转换为子网掩码（用于显示）
        public static string ConvertCidrToMask(int cidr)
        {
            if (cidr < 0 || cidr > 32)
                throw new ArgumentException("CIDR必须在0-32之间");

            // Returned early because C# uses only the low five bits of a uint shift count, so
            // shifting by 32 would leave all ones.
            if (cidr == 0) return "0.0.0.0";
            if (cidr == 32) return "255.255.255.255";

            // For cidr 24, shifting by 8 gives 0xFFFFFF00, which is 255.255.255.0.
            uint mask = 0xFFFFFFFF << (32 - cidr);
            byte[] bytes = new byte[4];
            bytes[0] = (byte)((mask >> 24) & 0xFF);
            bytes[1] = (byte)((mask >> 16) & 0xFF);
            bytes[2] = (byte)((mask >> 8) & 0xFF);
            bytes[3] = (byte)(mask & 0xFF);

            return $"{bytes[0]}.{bytes[1]}.{bytes[2]}.{bytes[3]}";
        }
    }
}
