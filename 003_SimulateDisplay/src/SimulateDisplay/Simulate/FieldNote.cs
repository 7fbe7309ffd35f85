using System;
using System.Collections.Generic;
using System.IO;

namespace SimulateDisplay.Simulate
{
    /// <summary>
    /// 数据记录: the start time of a record and the number of its samples.
    /// </summary>
    public class FieldNote : BaseNote
    {
        public int timeStamp;
        public int dataNum;

        /// <summary>
        /// Reads dataNum samples of head.unitBytes bytes each, or, when unitBytes is 0, eight
        /// one-bit samples a byte, highest bit first. Each sample is added to noteList.
        /// </summary>
        public void readData(BinaryReader reader, SimuHead head, List<BaseNote> noteList)
        {
            try
            {
                int bits = 0;
                for (int i = 0; i < dataNum; i++)
                {
                    DataNote data = new DataNote();
                    if (head.unitBytes == 0)
                    {
                        if (i % 8 == 0)
                        {
                            bits = reader.ReadByte();
                        }
                        data.value = (bits >> (7 - i % 8)) & 1;
                    }
                    else if (head.unitBytes == 1)
                    {
                        data.value = reader.ReadByte();
                    }
                    else if (head.unitBytes == 2)
                    {
                        data.value = reader.ReadInt16();
                    }
                    else
                    {
                        data.value = reader.ReadInt32();
                    }
                    data.isField = false;
                    data.field = this;
                    data.index = noteList.Count;
                    noteList.Add(data);
                }
            }
            catch (Exception ex)
            {
                Common.trace(ex);
            }
        }
    }
}
