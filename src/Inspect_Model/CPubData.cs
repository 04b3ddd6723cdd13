using System;
using System.Collections.Generic;
using ElementCalculate.Elements;

namespace Inspect_Model
{
    /// <summary>
    /// 异常类型
    /// </summary>
    public enum enumExcType
    {
        Error
    }

    /// <summary>
    /// 异常信息
    /// </summary>
    public class CExceptionBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CExceptionBase(enumExcType eExcType, string sMessage, string sDetail)
        {
            this.eExcType = eExcType;
            this.sMessage = sMessage;
            this.sDetail = sDetail;
        }

        /// <summary>
        /// 异常类型
        /// </summary>
        public enumExcType eExcType { get; private set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        public string sMessage { get; private set; }

        /// <summary>
        /// 详细信息
        /// </summary>
        public string sDetail { get; private set; }
    }

    /// <summary>
    /// 显示异常
    /// </summary>
    public delegate void Deg_ShowException(CExceptionBase cException);

    /// <summary>
    /// 公共数据
    /// </summary>
    public static class CPubData
    {
        /// <summary>
        /// 插入位置的名字（组名或节点名）
        /// </summary>
        public static string cInsertLocName = "";

        /// <summary>
        /// 程序是否正在运行
        /// </summary>
        public static bool bRuning;

        /// <summary>
        /// 是否正在设置程序参数
        /// </summary>
        public static bool IsSettingProParams;

        /// <summary>
        /// 元素工厂
        /// </summary>
        public static CElementFactory cEleFactory;

        /// <summary>
        /// 显示异常，由调用者传入
        /// </summary>
        public static Deg_ShowException fpShowException;

        /// <summary>
        /// 机床坐标系的名字
        /// </summary>
        public const string sMachinePCS = "机床坐标系";

        /// <summary>
        /// 零容差
        /// </summary>
        public const double dZero = 1e-6;

        /// <summary>
        /// 字符串转整数，不是数字时为 0
        /// </summary>
        public static int ToInt(string sValue)
        {
            int nValue;
            return int.TryParse(sValue, out nValue) ? nValue : 0;
        }

        /// <summary>
        /// 去掉单元文本中的引号
        /// </summary>
        public static string RemoveMarks(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("\"", "");
        }
    }
}
