using System;
using System.Collections.Generic;
using CoordSystem;

namespace ElementCalculate.Elements
{
    /// <summary>
    /// 最小二乘拟合：结果写入几何，返回各点到拟合几何的最大距离，点数不够返回 -1
    /// </summary>
    internal static class CFit
    {
        /// <summary>
        /// 点：均值点，矢量为零
        /// </summary>
        internal static double Point(List<CPnt> pnts, CNormalGeometory geo)
        {
            if (pnts.Count < 1)
            {
                return -1d;
            }
            double[] c = Centroid(pnts);
            SetGeo(geo, c, new double[3]);
            double dMax = 0d;
            pnts.ForEach(p => dMax = Math.Max(dMax, Length(Minus(p, c))));
            return dMax;
        }

        /// <summary>
        /// 直线：重心和主方向，方向由第一点指向最后一点
        /// </summary>
        internal static double Line(List<CPnt> pnts, CNormalGeometory geo)
        {
            if (pnts.Count < 2)
            {
                return -1d;
            }
            double[] c = Centroid(pnts);
            double[] d = Eigen(pnts, c)[2];
            if (Dot(d, Minus(pnts[pnts.Count - 1], new double[] { pnts[0].dX, pnts[0].dY, pnts[0].dZ })) < 0d)
            {
                d = new double[] { -d[0], -d[1], -d[2] };
            }
            SetGeo(geo, c, d);
            double dMax = 0d;
            foreach (CPnt p in pnts)
            {
                double[] r = Minus(p, c);
                double t = Dot(r, d);
                dMax = Math.Max(dMax, Length(new double[] { r[0] - t * d[0], r[1] - t * d[1], r[2] - t * d[2] }));
            }
            return dMax;
        }

        /// <summary>
        /// 平面：重心和最佳平面的法向，符号同 (p2-p1)×(p3-p1)
        /// </summary>
        internal static double Plane(List<CPnt> pnts, CNormalGeometory geo)
        {
            if (pnts.Count < 3)
            {
                return -1d;
            }
            double[] c = Centroid(pnts);
            double[] n = Eigen(pnts, c)[0];
            double[] p1 = new double[] { pnts[0].dX, pnts[0].dY, pnts[0].dZ };
            double[] a = Minus(pnts[1], p1);
            double[] b = Minus(pnts[2], p1);
            double[] cross = new double[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
            if (Dot(n, cross) < 0d)
            {
                n = new double[] { -n[0], -n[1], -n[2] };
            }
            SetGeo(geo, c, n);
            double dMax = 0d;
            pnts.ForEach(p => dMax = Math.Max(dMax, Math.Abs(Dot(Minus(p, c), n))));
            return dMax;
        }

        private static void SetGeo(CNormalGeometory geo, double[] p, double[] v)
        {
            geo.X.dActualValue = p[0];
            geo.Y.dActualValue = p[1];
            geo.Z.dActualValue = p[2];
            geo.I.dActualValue = v[0];
            geo.J.dActualValue = v[1];
            geo.K.dActualValue = v[2];
        }

        private static double[] Centroid(List<CPnt> pnts)
        {
            double[] c = new double[3];
            foreach (CPnt p in pnts)
            {
                c[0] += p.dX / pnts.Count;
                c[1] += p.dY / pnts.Count;
                c[2] += p.dZ / pnts.Count;
            }
            return c;
        }

        private static double[] Minus(CPnt p, double[] c)
        {
            return new double[] { p.dX - c[0], p.dY - c[1], p.dZ - c[2] };
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        private static double Length(double[] a)
        {
            return Math.Sqrt(Dot(a, a));
        }

        /// <summary>
        /// 协方差矩阵的单位特征向量，按特征值从小到大（Jacobi 旋转）
        /// </summary>
        private static double[][] Eigen(List<CPnt> pnts, double[] c)
        {
            double[,] a = new double[3, 3];
            double[,] v = new double[,] { { 1d, 0d, 0d }, { 0d, 1d, 0d }, { 0d, 0d, 1d } };
            foreach (CPnt pnt in pnts)
            {
                double[] r = Minus(pnt, c);
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        a[i, j] += r[i] * r[j];
                    }
                }
            }
            for (int nSweep = 0; nSweep < 50; nSweep++)
            {
                for (int p = 0; p < 2; p++)
                {
                    for (int q = p + 1; q < 3; q++)
                    {
                        if (Math.Abs(a[p, q]) < 1e-300)
                        {
                            continue;
                        }
                        double theta = (a[q, q] - a[p, p]) / (2d * a[p, q]);
                        double t = (theta >= 0d ? 1d : -1d) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1d));
                        double cos = 1d / Math.Sqrt(t * t + 1d);
                        double sin = t * cos;
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p];
                            a[k, p] = cos * akp - sin * a[k, q];
                            a[k, q] = sin * akp + cos * a[k, q];
                            double vkp = v[k, p];
                            v[k, p] = cos * vkp - sin * v[k, q];
                            v[k, q] = sin * vkp + cos * v[k, q];
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k];
                            a[p, k] = cos * apk - sin * a[q, k];
                            a[q, k] = sin * apk + cos * a[q, k];
                        }
                    }
                }
            }
            int[] order = new int[] { 0, 1, 2 };
            Array.Sort(order, (i, j) => a[i, i].CompareTo(a[j, j]));
            return Array.ConvertAll(order, i => new double[] { v[0, i], v[1, i], v[2, i] });
        }
    }
}
