using System;
using System.IO;
using System.Text;

namespace SimulateDisplay.Simulate
{
    /// <summary>
    /// 文件头: the first 128 bytes of simu.data, numbers little-endian as BinaryReader reads them.
    /// 0 timeType (int): 0 is one block of samples from beginTime, otherwise field records follow
    /// 4 beginTime, 8 endTime (int): Unix time in seconds, shown as local time
    /// 12 unitBytes (int): bytes of one sample, 1 (unsigned), 2 or 4; 0 is eight one-bit samples a byte
    /// 16 unitTime (int): ms between two samples
    /// 20 maxValue, 24 minValue, 28 centerValue, 32 unitValue (int): range, axis origin, tick step
    /// 36 correctSpan (int): seconds added to every time shown
    /// 40 unitName: 32 bytes GB2312, zero-padded
    /// 72 reserved up to 128
    /// </summary>
    public class SimuHead
    {
        public const int HEAD_SIZE = 128;
        public int timeType;
        public int beginTime;
        public int endTime;
        public int unitBytes;
        public int unitTime;
        public int maxValue;
        public int minValue;
        public int centerValue;
        public int unitValue;
        public string unitName;
        /// <summary>
        /// 校正时间
        /// </summary>
        public TimeSpan correctSpan;
        public int highAlarmValue;
        public int lowAlarmValue;

        public SimuHead()
        {
            unitName = "";
            unitValue = 1;
            correctSpan = TimeSpan.Zero;
        }

        /// <summary>
        /// Returns false when the file is shorter than the header; the reader is left after it.
        /// </summary>
        public bool readHead(BinaryReader reader)
        {
            try
            {
                if (reader.BaseStream.Length < HEAD_SIZE)
                {
                    return false;
                }
                timeType = reader.ReadInt32();
                beginTime = reader.ReadInt32();
                endTime = reader.ReadInt32();
                unitBytes = reader.ReadInt32();
                unitTime = reader.ReadInt32();
                maxValue = reader.ReadInt32();
                minValue = reader.ReadInt32();
                centerValue = reader.ReadInt32();
                unitValue = reader.ReadInt32();
                correctSpan = TimeSpan.FromSeconds(reader.ReadInt32());
                unitName = Encoding.GetEncoding("GB2312").GetString(reader.ReadBytes(32)).TrimEnd('\0');
                reader.ReadBytes(HEAD_SIZE - 72);
                return true;
            }
            catch (Exception ex)
            {
                Common.trace(ex);
                return false;
            }
        }

        /// <summary>
        /// 数值显示: at most two decimals, e.g. 12 gives "12" and 12.345 gives "12.35".
        /// </summary>
        public string getValueStr(float value)
        {
            return value.ToString("0.##");
        }
    }
}
