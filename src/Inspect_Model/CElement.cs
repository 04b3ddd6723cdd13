/*
 * Describes a measured element: its name, type and display flag, its creation data (construction
 * type, projection-plane settings, measured points), its computed data, and a reference to its
 * type's shared environment settings. Subclasses override Build to compute the element, and the
 * base version always reports failure. CreateProgram turns the element into an Element-type
 * program node that carries one ELEMENT command and points back to the element.
 * CalculateAssistPlane derives a plane from the element's normalized geometry.
 */
using System;
using System.Collections.Generic;
using CodeData;
using CoordSystem;
using ElementCalculate;
using EnvironmentConfig.Model;

namespace Inspect_Model
{
    /// <summary>
    /// 元素参数
    /// </summary>
    public class CElePara
    {
        /// <summary>
        /// 元素名
        /// </summary>
        public string sName { get; set; } = "";

        /// <summary>
        /// 元素类型
        /// </summary>
        public enumEleType eType { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool bDisplay { get; set; } = true;
    }

    /// <summary>
    /// 投影平面数据
    /// </summary>
    public class CAttPlaneData
    {
        public enumAttachVectorMode eMode { get; set; }

        public string sPlaneName { get; set; } = "";

        public CPnt cActPnt { get; set; } = new CPnt(0d, 0d, 0d);

        public CPnt cNorPnt { get; set; } = new CPnt(0d, 0d, 0d);

        public CVec cActVec { get; set; } = new CVec(0d, 0d, 0d, false);

        public CVec cNorVec { get; set; } = new CVec(0d, 0d, 0d, false);

        /// <summary>
        /// 实际与名义的点和矢量都取几何的实际值，转到当前实际坐标系
        /// </summary>
        public void SetDataByGeo(CPcs cPcs, CNormalGeometory geo)
        {
            // The point and vector are read from the geometry's actual values and converted once,
            // so all four fields below receive the same converted result.
            CDataCell cell = new CDataCell(new CPnt(geo.X.dActualValue, geo.Y.dActualValue, geo.Z.dActualValue), new CVec(geo.I.dActualValue, geo.J.dActualValue, geo.K.dActualValue, true)).copy_pcs(cPcs);
            this.cActPnt.SetData(cell.cPnt);
            // The nominal point and vector get the same values as the actual ones; the existing
            // objects are updated in place rather than replaced.
            this.cNorPnt.SetData(cell.cPnt);
            this.cActVec.SetData(cell.cVec);
            this.cNorVec.SetData(cell.cVec);
        }
    }

    /// <summary>
    /// 元素生成数据
    /// </summary>
    public class CCreateData
    {
        public enumEleContructType eContructType { get; set; }

        public CAttPlaneData cAttPlaneData { get; set; } = new CAttPlaneData();

        public CMeaPointList cMeaPointList { get; set; } = new CMeaPointList();
    }

    /// <summary>
    /// 元素
    /// </summary>
    public class CElement
    {
        /// <summary>
        /// 元素参数
        /// </summary>
        public CElePara cPara { get; set; } = new CElePara();

        /// <summary>
        /// 环境设置中该类型的公共数据
        /// </summary>
        public CEC_Ele cEcData { get; set; }

        /// <summary>
        /// 元素数据
        /// </summary>
        public CEleData cData { get; protected set; } = new CEleData();

        /// <summary>
        /// 生成数据
        /// </summary>
        public CCreateData cCreateData { get; set; } = new CCreateData();

        /// <summary>
        /// 计算元素，小于 0 失败
        /// </summary>
        public virtual int Build()
        {
            // Returns -1, so callers that check for a negative result treat an element type that
            // does not override Build as failed.
            return -1;
        }

        /// <summary>
        /// 生成元素的程序节点
        /// </summary>
        public CProgNodeData CreateProgram()
        {
            CProgNodeData node = new CProgNodeData();
            node.Name = this.cPara.sName;
            node.eNodeType = enumProgNodeType.Element;
            // Example: a Point named "PT3" gives the command ELEMENT("Point","PT3"); the type is
            // written by its enum name.
            node.Cmds.Add(new CCmdData(string.Format("ELEMENT(\"{0}\",\"{1}\")", this.cPara.eType, this.cPara.sName), eMsKey.ELEMENT));
            // The node keeps a reference to this element, not a copy.
            node.cEle = this;
            return node;
        }

        /// <summary>
        /// 计算辅助平面：过实际点，法向为实际矢量；矢量为零返回 -1
        /// </summary>
        public int CalculateAssistPlane()
        {
            CDataCell cell = ((CSpecialGeometory)this.cData.NormGeo()).cDataCell;
            CVec cVec = new CVec(cell.cVec.dX, cell.cVec.dY, cell.cVec.dZ, true);
            // The vector length is compared with CPubData.dZero (1e-6); a shorter vector cannot
            // serve as a plane normal, so the assist plane is left unchanged.
            if (Math.Sqrt(cVec.dX * cVec.dX + cVec.dY * cVec.dY + cVec.dZ * cVec.dZ) < CPubData.dZero)
            {
                return -1;
            }
            // The plane reuses the geometry's point object but gets its own vector object.
            this.cData.cAssistPlane = new CDataCell(cell.cPnt, cVec);
            return 0;
        }
    }
}
