using System;
using System.Collections.Generic;
using System.Globalization;
using CodeData;
using ElementCalculate;
using Inspect_Model;

namespace CoordSystem
{
    /// <summary>
    /// 坐标系管理
    /// </summary>
    public class CPcs
    {
        /// <summary>
        /// 坐标系管理数据
        /// </summary>
        public CPcsManageData cPcsManageData { get; set; } = new CPcsManageData();
    }

    /// <summary>
    /// 坐标系管理数据：当前实际、名义坐标系和已保存的坐标系
    /// </summary>
    public class CPcsManageData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CPcsManageData()
        {
            this.Reset();
        }

        /// <summary>
        /// 当前实际坐标系
        /// </summary>
        public CCoordSystem cActPcs { get; set; }

        /// <summary>
        /// 当前名义坐标系
        /// </summary>
        public CCoordSystem cNorPcs { get; set; }

        /// <summary>
        /// 已保存的坐标系，总有机床坐标系
        /// </summary>
        public List<CCoordSystem> cPcsList { get; set; }

        /// <summary>
        /// 深拷贝
        /// </summary>
        public CPcsManageData Copy()
        {
            CPcsManageData data = new CPcsManageData();
            data.cActPcs = CopySys(this.cActPcs);
            data.cNorPcs = CopySys(this.cNorPcs);
            data.cPcsList = this.cPcsList.ConvertAll(CopySys);
            return data;
        }

        /// <summary>
        /// 只留机床坐标系，并设为当前坐标系
        /// </summary>
        public void Reset()
        {
            CCoordSystem machine = new CCoordSystem();
            machine.cSysData.sCoordName = CPubData.sMachinePCS;
            this.cPcsList = new List<CCoordSystem> { machine };
            this.cActPcs = CopySys(machine);
            this.cNorPcs = CopySys(machine);
        }

        /// <summary>
        /// 调用已保存的坐标系为当前坐标系
        /// </summary>
        public bool LoadPcs(string sName, enumPcsType eType)
        {
            CCoordSystem sys = this.cPcsList.Find(pcs => pcs.cSysData.sCoordName == sName);
            if (sys == null)
            {
                return false;
            }
            this.SetPcs(eType, CopySys(sys));
            return true;
        }

        /// <summary>
        /// 以 sName 保存当前坐标系，替换 oldName 的记录，返回指令文本
        /// </summary>
        public string SavePcs(string sName, string oldName, bool bSave, enumPcsType eType)
        {
            CCoordSystem cur = this.GetPcs(eType);
            cur.cSysData.sCoordName = sName;
            int nIndex = this.cPcsList.FindIndex(pcs => pcs.cSysData.sCoordName == oldName && oldName != CPubData.sMachinePCS);
            if (nIndex < 0)
            {
                nIndex = this.cPcsList.FindIndex(pcs => pcs.cSysData.sCoordName == sName);
            }
            if (nIndex < 0)
            {
                this.cPcsList.Add(CopySys(cur));
            }
            else
            {
                this.cPcsList[nIndex] = CopySys(cur);
            }
            return MakeCmd(eMsKey.SAVE_PCS, sName);
        }

        /// <summary>
        /// 空间轴：该轴取单元的矢量，其余两轴与之垂直并尽量保持原方向，原点不变
        /// </summary>
        public int DefineSpaceAxis(enumPcsType eType, CDataCell cCell, enumAxis eAxis, ref CCmdData cmd, ref string sInfo, bool bAuto)
        {
            CCoordSystem sys = this.GetPcs(eType);
            double[] v = this.AxisVector(sys, cCell, eAxis, ref sInfo);
            if (v == null)
            {
                return -1;
            }
            int ia = (int)eAxis / 2;
            int ib = (ia + 1) % 3;
            int ic = (ia + 2) % 3;
            double[][] axes = GetAxes(sys);
            double[] b = SquareTo(axes[ib], v);
            if (b != null)
            {
                axes[ib] = b;
                axes[ic] = Cross(v, b);
            }
            else
            {
                axes[ic] = SquareTo(axes[ic], v);
                axes[ib] = Cross(axes[ic], v);
            }
            axes[ia] = v;
            SetAxes(sys, axes);
            cmd = MakeCmdData(eMsKey.DEFINE_SPACE_AXIS, eAxis.ToString(), cCell.cVec.dX, cCell.cVec.dY, cCell.cVec.dZ);
            return 0;
        }

        /// <summary>
        /// 平面轴：该轴取单元矢量在第三轴（X、Y 轴时为 Z 轴）垂直平面内的投影，第三轴不变
        /// </summary>
        public int DefinePlaneAxis(enumPcsType eType, CDataCell cCell, enumAxis eAxis, ref CCmdData cmd, ref string sInfo, bool bAuto)
        {
            CCoordSystem sys = this.GetPcs(eType);
            double[] v = this.AxisVector(sys, cCell, eAxis, ref sInfo);
            if (v == null)
            {
                return -1;
            }
            int ia = (int)eAxis / 2;
            int it = ia == 2 ? 0 : 2;
            int io = 3 - ia - it;
            double[][] axes = GetAxes(sys);
            v = SquareTo(v, axes[it]);
            if (v == null)
            {
                sInfo = "矢量与第三轴平行，无法定义平面轴!";
                return -1;
            }
            axes[ia] = v;
            axes[io] = Cross(axes[(io + 1) % 3], axes[(io + 2) % 3]);
            SetAxes(sys, axes);
            cmd = MakeCmdData(eMsKey.DEFINE_PLANE_AXIS, eAxis.ToString(), cCell.cVec.dX, cCell.cVec.dY, cCell.cVec.dZ);
            return 0;
        }

        /// <summary>
        /// 原点平移，使单元的点在所选轴上读数为 0
        /// </summary>
        public int Offset_ByGeo(enumPcsType eType, CDataCell cCell, bool[] bAxis, ref CCmdData cmd, ref string sInfo)
        {
            CCoordSystem sys = this.GetPcs(eType);
            double[] p = new double[] { cCell.cPnt.dX, cCell.cPnt.dY, cCell.cPnt.dZ };
            for (int i = 0; i < 3; i++)
            {
                if (!bAxis[i])
                {
                    p[i] = 0d;
                }
            }
            double[] o = sys.ToMachine(p[0], p[1], p[2], false);
            Array.Copy(o, 0, sys.cSysData.cMatrix.dData, 9, 3);
            cmd = MakeCmdData(eMsKey.OFFSET_BY_GEO, string.Join(",", bAxis), cCell.cPnt.dX, cCell.cPnt.dY, cCell.cPnt.dZ);
            return 0;
        }

        /// <summary>
        /// 平面旋转：其余两轴绕该轴旋转 dAngle 度
        /// </summary>
        public int PlaneRotation(enumPcsType eType, enumAxis eAxis, double dAngle, ref CCmdData cmd, ref string sInfo)
        {
            CCoordSystem sys = this.GetPcs(eType);
            int ia = (int)eAxis / 2;
            int ib = (ia + 1) % 3;
            int ic = (ia + 2) % 3;
            double dRad = ((int)eAxis % 2 == 0 ? dAngle : -dAngle) * Math.PI / 180d;
            double[][] axes = GetAxes(sys);
            double[] b = axes[ib];
            axes[ib] = Plus(Scale(b, Math.Cos(dRad)), Scale(axes[ic], Math.Sin(dRad)));
            axes[ic] = Plus(Scale(b, -Math.Sin(dRad)), Scale(axes[ic], Math.Cos(dRad)));
            SetAxes(sys, axes);
            cmd = MakeCmdData(eMsKey.PLANE_ROTATION, eAxis.ToString(), dAngle);
            return 0;
        }

        private CCoordSystem GetPcs(enumPcsType eType)
        {
            return eType == enumPcsType.Act ? this.cActPcs : this.cNorPcs;
        }

        private void SetPcs(enumPcsType eType, CCoordSystem sys)
        {
            if (eType == enumPcsType.Act)
            {
                this.cActPcs = sys;
            }
            else
            {
                this.cNorPcs = sys;
            }
        }

        /// <summary>
        /// 单元矢量的机床方向，负轴取反；零矢量返回 null 并给出信息
        /// </summary>
        private double[] AxisVector(CCoordSystem sys, CDataCell cCell, enumAxis eAxis, ref string sInfo)
        {
            double[] v = Unit(sys.ToMachine(cCell.cVec.dX, cCell.cVec.dY, cCell.cVec.dZ, true));
            if (v == null)
            {
                sInfo = "矢量为零，无法定义坐标轴!";
                return null;
            }
            return (int)eAxis % 2 == 0 ? v : Scale(v, -1d);
        }

        private static CCoordSystem CopySys(CCoordSystem sys)
        {
            CCoordSystem newSys = new CCoordSystem();
            newSys.cSysData.sCoordName = sys.cSysData.sCoordName;
            Array.Copy(sys.cSysData.cMatrix.dData, newSys.cSysData.cMatrix.dData, 12);
            return newSys;
        }

        private static double[][] GetAxes(CCoordSystem sys)
        {
            double[][] axes = new double[3][];
            for (int i = 0; i < 3; i++)
            {
                axes[i] = new double[3];
                Array.Copy(sys.cSysData.cMatrix.dData, i * 3, axes[i], 0, 3);
            }
            return axes;
        }

        private static void SetAxes(CCoordSystem sys, double[][] axes)
        {
            for (int i = 0; i < 3; i++)
            {
                Array.Copy(axes[i], 0, sys.cSysData.cMatrix.dData, i * 3, 3);
            }
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        private static double[] Cross(double[] a, double[] b)
        {
            return new double[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        private static double[] Scale(double[] a, double d)
        {
            return new double[] { a[0] * d, a[1] * d, a[2] * d };
        }

        private static double[] Plus(double[] a, double[] b)
        {
            return new double[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] };
        }

        private static double[] Minus(double[] a, double[] b)
        {
            return Plus(a, Scale(b, -1d));
        }

        /// <summary>
        /// a 去掉在单位矢量 v 上的分量后单位化，为零时返回 null
        /// </summary>
        private static double[] SquareTo(double[] a, double[] v)
        {
            return Unit(Minus(a, Scale(v, Dot(a, v))));
        }

        /// <summary>
        /// 单位化，长度为零时返回 null
        /// </summary>
        private static double[] Unit(double[] a)
        {
            double dLen = Math.Sqrt(Dot(a, a));
            return dLen < CPubData.dZero ? null : Scale(a, 1d / dLen);
        }

        private static CCmdData MakeCmdData(eMsKey eKey, string sFirst, params double[] dValues)
        {
            string[] sParas = new string[dValues.Length + 1];
            sParas[0] = sFirst;
            for (int i = 0; i < dValues.Length; i++)
            {
                sParas[i + 1] = dValues[i].ToString("0.######", CultureInfo.InvariantCulture);
            }
            return new CCmdData(MakeCmd(eKey, sParas), eKey);
        }

        /// <summary>
        /// 指令文本，如 SAVE-PCS("name")
        /// </summary>
        private static string MakeCmd(eMsKey eKey, params string[] sParas)
        {
            return eKey.ToString().Replace('_', '-') + "(\"" + string.Join("\",\"", sParas) + "\")";
        }
    }
}
