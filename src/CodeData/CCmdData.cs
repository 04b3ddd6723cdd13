using System;
using System.Collections.Generic;

namespace CodeData
{
    /// <summary>
    /// 指令关键字，'_' 对应指令文本中的 '-'
    /// </summary>
    public enum eMsKey
    {
        第几种工件,
        工件坐标系,
        探针选择,
        探针口选择,
        安全运行,
        CLEAR_RESULT,
        LOAD_PCS,
        SAVE_PCS,
        CAL_MACHIN_PARA,
        DEFINE_SPACE_AXIS,
        DEFINE_PLANE_AXIS,
        OFFSET_BY_GEO,
        PLANE_ROTATION,
        ELEMENT
    }

    /// <summary>
    /// 一条程序指令
    /// </summary>
    public class CCmdData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CCmdData()
        {
            this.sCmd = "";
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sCmd">指令文本</param>
        /// <param name="sKey">指令关键字</param>
        public CCmdData(string sCmd, eMsKey sKey)
        {
            this.sCmd = sCmd;
            this.sKey = sKey;
        }

        /// <summary>
        /// 指令关键字
        /// </summary>
        public eMsKey sKey { get; set; }

        /// <summary>
        /// 指令文本，如 CAL-MACHIN-PARA("X=XPlus","PL1")
        /// </summary>
        public string sCmd { get; set; }
    }

    /// <summary>
    /// 单条指令：关键字和参数
    /// </summary>
    public class CCmdSingleData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CCmdSingleData(eMsKey sKey, List<string> sParaList)
        {
            this.sKey = sKey;
            this.sParaList = sParaList;
        }

        /// <summary>
        /// 指令关键字
        /// </summary>
        public eMsKey sKey { get; set; }

        /// <summary>
        /// 指令参数
        /// </summary>
        public List<string> sParaList { get; set; }
    }

    /// <summary>
    /// 单条指令列表
    /// </summary>
    public class CCmdSingleList : List<CCmdSingleData>
    {
    }
}
