using System;
using System.Collections.Generic;
using CoordSystem;
using Inspect_Model;

namespace ElementCalculate
{
    /// <summary>
    /// 元素类型
    /// </summary>
    public enum enumEleType
    {
        Un,
        Point,
        Line,
        Plane,
        PCS,
        ELECTROD
    }

    /// <summary>
    /// 元素生成方式
    /// </summary>
    public enum enumEleContructType
    {
        Construct,
        Measure
    }

    /// <summary>
    /// 投影矢量方式
    /// </summary>
    public enum enumAttachVectorMode
    {
        None,
        Plane
    }

    /// <summary>
    /// 投影平面
    /// </summary>
    public enum enumProjection
    {
        None,
        XY,
        YZ,
        XZ
    }

    /// <summary>
    /// 一个几何量
    /// </summary>
    public class CGeoValue
    {
        /// <summary>
        /// 实际值（机床坐标）
        /// </summary>
        public double dActualValue { get; set; }
    }

    /// <summary>
    /// 一般几何：点 X Y Z 和矢量 I J K
    /// </summary>
    public class CNormalGeometory
    {
        public CGeoValue X { get; } = new CGeoValue();

        public CGeoValue Y { get; } = new CGeoValue();

        public CGeoValue Z { get; } = new CGeoValue();

        public CGeoValue I { get; } = new CGeoValue();

        public CGeoValue J { get; } = new CGeoValue();

        public CGeoValue K { get; } = new CGeoValue();

        /// <summary>
        /// 实际点在当前实际坐标系下的坐标
        /// </summary>
        public void GetCurXYZ(CPcs cPcs, ref double x, ref double y, ref double z)
        {
            double[] p = cPcs.cPcsManageData.cActPcs.ToLocal(this.X.dActualValue, this.Y.dActualValue, this.Z.dActualValue, false);
            x = p[0];
            y = p[1];
            z = p[2];
        }
    }

    /// <summary>
    /// 特殊几何
    /// </summary>
    public class CSpecialGeometory : CNormalGeometory
    {
        /// <summary>
        /// 实际点和矢量
        /// </summary>
        public CDataCell cDataCell
        {
            get
            {
                return new CDataCell(new CPnt(this.X.dActualValue, this.Y.dActualValue, this.Z.dActualValue), new CVec(this.I.dActualValue, this.J.dActualValue, this.K.dActualValue, false));
            }
        }
    }

    /// <summary>
    /// 点和矢量
    /// </summary>
    public class CDataCell
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CDataCell(CPnt cPnt, CVec cVec)
        {
            this.cPnt = cPnt;
            this.cVec = cVec;
        }

        public CPnt cPnt { get; set; }

        public CVec cVec { get; set; }

        /// <summary>
        /// 转到当前实际坐标系下的拷贝
        /// </summary>
        public CDataCell copy_pcs(CPcs cPcs)
        {
            CCoordSystem sys = cPcs.cPcsManageData.cActPcs;
            double[] p = sys.ToLocal(this.cPnt.dX, this.cPnt.dY, this.cPnt.dZ, false);
            double[] v = sys.ToLocal(this.cVec.dX, this.cVec.dY, this.cVec.dZ, true);
            return new CDataCell(new CPnt(p[0], p[1], p[2]), new CVec(v[0], v[1], v[2], false));
        }
    }

    /// <summary>
    /// 元素数据
    /// </summary>
    public class CEleData
    {
        private CSpecialGeometory cGeo = new CSpecialGeometory();

        /// <summary>
        /// 元素的几何
        /// </summary>
        public CNormalGeometory NormGeo()
        {
            return this.cGeo;
        }

        /// <summary>
        /// 辅助平面：过实际点，法向为实际矢量
        /// </summary>
        public CDataCell cAssistPlane { get; set; }
    }

    /// <summary>
    /// 测量点列表
    /// </summary>
    public class CMeaPointList : List<CPnt>
    {
        /// <summary>
        /// 拷贝
        /// </summary>
        public CMeaPointList Copy()
        {
            CMeaPointList list = new CMeaPointList();
            this.ForEach(pnt => list.Add(new CPnt(pnt.dX, pnt.dY, pnt.dZ)));
            return list;
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void ClearAll()
        {
            this.Clear();
        }
    }

    /// <summary>
    /// 元素列表
    /// </summary>
    public class CElementList : List<CElement>
    {
        /// <summary>
        /// 元素的几何，没有返回 null
        /// </summary>
        public CNormalGeometory FindGeoData(string sName)
        {
            CElement ele = this.Find(e => e.cPara.sName == sName);
            return ele == null ? null : ele.cData.NormGeo();
        }
    }

    /// <summary>
    /// 服务功能，由调用者传入
    /// </summary>
    public interface IServerFunction
    {
    }

    /// <summary>
    /// 公共持有者
    /// </summary>
    public static class CPublicHolder
    {
        /// <summary>
        /// 根据名称获取元素列表
        /// </summary>
        public delegate bool Deg_GetElementBase(bool isBaseEle, List<string> NameList, CElementList EleList);

        /// <summary>
        /// 坐标系管理
        /// </summary>
        public static CPcs cPcsManage;

        /// <summary>
        /// 服务功能
        /// </summary>
        public static IServerFunction cServerFunction;

        /// <summary>
        /// 获取元素
        /// </summary>
        public static Deg_GetElementBase fpGetElement;

        /// <summary>
        /// 测量点
        /// </summary>
        public static CMeaPointList cMeaPointList { get; } = new CMeaPointList();

        /// <summary>
        /// 清除测量点
        /// </summary>
        public static void ClearMeasuredPoint()
        {
            cMeaPointList.ClearAll();
        }
    }
}
