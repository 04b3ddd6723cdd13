using System;

namespace CoordSystem
{
    /// <summary>
    /// 坐标系类型：实际/名义
    /// </summary>
    public enum enumPcsType
    {
        Act,
        Nor
    }

    /// <summary>
    /// 坐标轴方向
    /// </summary>
    public enum enumAxis
    {
        XPlus,
        XMinus,
        YPlus,
        YMinus,
        ZPlus,
        ZMinus
    }

    /// <summary>
    /// 点
    /// </summary>
    public class CPnt
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CPnt(double x, double y, double z)
        {
            this.dX = x;
            this.dY = y;
            this.dZ = z;
        }

        public double dX { get; set; }

        public double dY { get; set; }

        public double dZ { get; set; }

        /// <summary>
        /// 取另一个点的值
        /// </summary>
        public void SetData(CPnt other)
        {
            this.dX = other.dX;
            this.dY = other.dY;
            this.dZ = other.dZ;
        }
    }

    /// <summary>
    /// 矢量
    /// </summary>
    public class CVec
    {
        /// <summary>
        /// 构造函数，bUnit 为 true 时单位化
        /// </summary>
        public CVec(double x, double y, double z, bool bUnit)
        {
            double dLen = Math.Sqrt(x * x + y * y + z * z);
            if (bUnit && dLen > 0d)
            {
                x /= dLen;
                y /= dLen;
                z /= dLen;
            }
            this.dX = x;
            this.dY = y;
            this.dZ = z;
        }

        public double dX { get; set; }

        public double dY { get; set; }

        public double dZ { get; set; }

        /// <summary>
        /// 取另一个矢量的值
        /// </summary>
        public void SetData(CVec other)
        {
            this.dX = other.dX;
            this.dY = other.dY;
            this.dZ = other.dZ;
        }
    }
}
