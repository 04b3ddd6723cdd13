/*
 * Holds the per-type naming and measurement settings for elements and coordinate systems, plus
 * display flags, under one environment object. CEleParam keeps one CEC_EnvDataBase per element
 * type. Callers fetch that entry with GetEleData, then name a new element or coordinate system as
 * the type's prefix plus its counter. The counter only moves forward, through ChechIncIndex, which
 * is fed existing names so later generated names skip indexes already taken. Elements receive a
 * reference to the type's CEC_Ele, so they all see later changes to it.
 */
using System;
using System.Collections.Generic;
using CoordSystem;
using ElementCalculate;
using Inspect_Model;

namespace EnvironmentConfig.Model
{
    /// <summary>
    /// 元素类型的公共设置
    /// </summary>
    public class CEC_Ele
    {
        /// <summary>
        /// 名字计数
        /// </summary>
        public long nCount { get; set; }

        /// <summary>
        /// 名字前缀
        /// </summary>
        public string sNamePrefix { get; set; } = "";

        /// <summary>
        /// 最少测量点数
        /// </summary>
        public int nMinPntNum { get; set; }

        /// <summary>
        /// 名字为前缀加不小于计数的数字时，计数改为该数字加 1
        /// </summary>
        public void ChechIncIndex(string sName)
        {
            long nIndex;
            // Both the prefix test and the parse must pass. With prefix "PT", "PT7" yields 7,
            // while "PTA" or "LN7" leave the counter alone. A null name is rejected before
            // StartsWith is called, and an index below the counter is ignored, so the counter
            // never goes down.
            if (sName != null && sName.StartsWith(this.sNamePrefix) && long.TryParse(sName.Substring(this.sNamePrefix.Length), out nIndex) && nIndex >= this.nCount)
            {
                // Example: counter 3 and name "PT7" give counter 8, so the next generated name is
                // "PT8".
                this.nCount = nIndex + 1;
            }
        }
    }

    /// <summary>
    /// 元素类型的环境数据
    /// </summary>
    public class CEC_EnvDataBase
    {
        /// <summary>
        /// 公共设置
        /// </summary>
        public CEC_Ele cEC_Ele { get; set; } = new CEC_Ele();

        /// <summary>
        /// 新元素名：前缀加计数
        /// </summary>
        public string GetEleName()
        {
            // Reading the name does not advance the counter: with prefix "LN" and counter 0 it
            // returns "LN0" on every call until ChechIncIndex moves it.
            return this.cEC_Ele.sNamePrefix + this.cEC_Ele.nCount;
        }

        /// <summary>
        /// 把公共数据和新名字给元素
        /// </summary>
        public void CopyPublicDataTo(CElement cEle)
        {
            // Assigns the shared CEC_Ele object itself, not a copy, so later changes to it are
            // visible through every element that received it.
            cEle.cEcData = this.cEC_Ele;
            cEle.cPara.sName = this.GetEleName();
        }
    }

    /// <summary>
    /// 坐标系的环境数据
    /// </summary>
    public class CEC_EnvPCS : CEC_EnvDataBase
    {
        /// <summary>
        /// 以新名字命名坐标系
        /// </summary>
        public void CopyToPCS(CCoordSystem sys)
        {
            // Only the name is set; unlike CopyPublicDataTo, no CEC_Ele reference is stored on the
            // coordinate system.
            sys.cSysData.sCoordName = this.GetEleName();
        }
    }

    /// <summary>
    /// 各元素类型的参数
    /// </summary>
    public class CEleParam
    {
        /// <summary>
        /// Holds one entry per type, filled in the constructor; a type without an entry makes
        /// GetEleData report 0.
        /// </summary>
        private Dictionary<enumEleType, CEC_EnvDataBase> cDatas = new Dictionary<enumEleType, CEC_EnvDataBase>();

        /// <summary>
        /// 构造函数：点、线、面和坐标系的默认设置
        /// </summary>
        public CEleParam()
        {
            this.cDatas[enumEleType.Point] = new CEC_EnvDataBase { cEC_Ele = new CEC_Ele { sNamePrefix = "PT", nMinPntNum = 1 } };
            this.cDatas[enumEleType.Line] = new CEC_EnvDataBase { cEC_Ele = new CEC_Ele { sNamePrefix = "LN", nMinPntNum = 2 } };
            this.cDatas[enumEleType.Plane] = new CEC_EnvDataBase { cEC_Ele = new CEC_Ele { sNamePrefix = "PL", nMinPntNum = 3 } };
            // The coordinate-system entry is the derived CEC_EnvPCS, so callers can cast it to
            // reach CopyToPCS; its minimum point count stays at the default 0.
            this.cDatas[enumEleType.PCS] = new CEC_EnvPCS { cEC_Ele = new CEC_Ele { sNamePrefix = "PCS" } };
        }

        /// <summary>
        /// 获取该类型的环境数据：有返回 1，没有返回 0 和 null
        /// </summary>
        public int GetEleData(enumEleType eType, out CEC_EnvDataBase envData)
        {
            // TryGetValue sets envData to null when the type has no entry.
            return this.cDatas.TryGetValue(eType, out envData) ? 1 : 0;
        }
    }

    /// <summary>
    /// 显示设置
    /// </summary>
    public class CDisplayData
    {
        public bool CurrentCoordinate { get; set; } = true;

        public bool MeaCreEle { get; set; } = true;

        public bool DisplayFormRun { get; set; } = true;

        public bool bKeepParas { get; set; }

        public bool bShowError { get; set; } = true;
    }

    /// <summary>
    /// 环境数据
    /// </summary>
    public class CEnvirData
    {
        /// <summary>
        /// 显示设置
        /// </summary>
        public CDisplayData display { get; set; } = new CDisplayData();
    }

    /// <summary>
    /// 环境设置
    /// </summary>
    public class CEC_Environment
    {
        /// <summary>
        /// 元素参数
        /// </summary>
        public CEleParam celeParam { get; set; } = new CEleParam();

        /// <summary>
        /// 环境数据
        /// </summary>
        public CEnvirData envirData { get; set; } = new CEnvirData();
    }
}
