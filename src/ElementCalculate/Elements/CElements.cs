using System;
using System.Collections.Generic;
using CoordSystem;
using Inspect_Model;

namespace ElementCalculate.Elements
{
    /// <summary>
    /// 点元素
    /// </summary>
    public class CPoint : CElement
    {
        /// <summary>
        /// 由测量点计算（至少 1 点）
        /// </summary>
        public override int Build()
        {
            return CFit.Point(this.cCreateData.cMeaPointList, this.cData.NormGeo()) < 0d ? -1 : 0;
        }
    }

    /// <summary>
    /// 直线元素
    /// </summary>
    public class CLine : CElement
    {
        /// <summary>
        /// 由测量点计算（至少 2 点）
        /// </summary>
        public override int Build()
        {
            return CFit.Line(this.cCreateData.cMeaPointList, this.cData.NormGeo()) < 0d ? -1 : 0;
        }
    }

    /// <summary>
    /// 平面元素
    /// </summary>
    public class CPlane : CElement
    {
        /// <summary>
        /// 由测量点计算（至少 3 点）
        /// </summary>
        public override int Build()
        {
            return CFit.Plane(this.cCreateData.cMeaPointList, this.cData.NormGeo()) < 0d ? -1 : 0;
        }
    }

    /// <summary>
    /// 未定类型元素的数据
    /// </summary>
    public class CUnData : CEleData
    {
        /// <summary>
        /// 判断出的元素类型
        /// </summary>
        public enumEleType eEleType { get; set; }
    }

    /// <summary>
    /// 未定类型元素：由测量点判断是点、线还是面
    /// </summary>
    public class CUn : CElement
    {
        /// <summary>
        /// 各点到拟合几何的最大允许距离
        /// </summary>
        private const double dFormTolerance = 0.01d;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CUn()
        {
            this.cData = new CUnData();
        }

        /// <summary>
        /// 未定类型元素的数据
        /// </summary>
        public CUnData UnData()
        {
            return (CUnData)this.cData;
        }

        /// <summary>
        /// 依次按点、线、面拟合，取第一个在容差内的类型；都不符合返回 -1
        /// </summary>
        public override int Build()
        {
            enumEleType[] types = new enumEleType[] { enumEleType.Point, enumEleType.Line, enumEleType.Plane };
            Func<List<CPnt>, CNormalGeometory, double>[] fits = new Func<List<CPnt>, CNormalGeometory, double>[] { CFit.Point, CFit.Line, CFit.Plane };
            for (int i = 0; i < fits.Length; i++)
            {
                double dMax = fits[i](this.cCreateData.cMeaPointList, this.cData.NormGeo());
                if (dMax >= 0d && dMax <= dFormTolerance)
                {
                    this.UnData().eEleType = types[i];
                    return 0;
                }
            }
            this.UnData().eEleType = enumEleType.Un;
            return -1;
        }
    }

    /// <summary>
    /// 元素工厂
    /// </summary>
    public class CElementFactory
    {
        /// <summary>
        /// 按类型名和生成方式名创建元素，不支持的类型返回 null
        /// </summary>
        public CElement CreateElement(string cType, string sContruct)
        {
            enumEleType eType;
            enumEleContructType eContructType;
            if (!Enum.TryParse(cType, out eType) || !Enum.TryParse(sContruct, out eContructType))
            {
                return null;
            }
            CElement ele;
            switch (eType)
            {
                case enumEleType.Point:
                    ele = new CPoint();
                    break;
                case enumEleType.Line:
                    ele = new CLine();
                    break;
                case enumEleType.Plane:
                    ele = new CPlane();
                    break;
                case enumEleType.Un:
                    ele = new CUn();
                    break;
                default:
                    return null;
            }
            ele.cPara.eType = eType;
            ele.cCreateData.eContructType = eContructType;
            return ele;
        }
    }
}
