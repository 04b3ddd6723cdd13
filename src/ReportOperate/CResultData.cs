using System;
using System.Collections.Generic;
using ElementCalculate;

namespace ReportOperate
{
    /// <summary>
    /// 结果数据
    /// </summary>
    public class CResultData
    {
        /// <summary>
        /// 各元素的数据
        /// </summary>
        public List<CEleData> cDatas { get; set; } = new List<CEleData>();
    }
}
