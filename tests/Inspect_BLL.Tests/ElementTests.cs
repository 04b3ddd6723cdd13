/*
 * xUnit makes a new instance per test, so each test gets a fresh Caller and an empty workspace.
 * The tests create elements through the workspace, feed measured points, build them and check the
 * fitted geometry, the element names and counters, the recorded program steps, lookups by name or
 * datum, and coordinate system setups. Expected numbers are worked out by hand from the input
 * points; several tests change the active system and then read element coordinates in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeData;
using CoordSystem;
using ElementCalculate;
using ElementCalculate.Elements;
using Inspect_BLL;
using Inspect_Model;
using Xunit;

namespace Inspect_BLL.Tests
{
    public class ElementTests
    {
        private readonly Caller caller = new Caller();

        private CWorkSpace ws { get { return caller.ws; } }

        /// <summary>
        /// JudgeGeoType reads the shared CPublicHolder list, so that list is emptied before the new
        /// points go in.
        /// </summary>
        private static void Points(params double[] xyz)
        {
            CPublicHolder.ClearMeasuredPoint();
            for (int i = 0; i < xyz.Length; i += 3)
            {
                CPublicHolder.cMeaPointList.Add(new CPnt(xyz[i], xyz[i + 1], xyz[i + 2]));
            }
        }

        [Fact]
        public void CreateNewGeoNamesTheElementFromTheSettings()
        {
            CElement ele = ws.CreateNewGeo(enumEleType.Line, "Line", "Measure");
            Assert.IsType<CLine>(ele);
            // The line counter starts at zero, so the first line is named LN0.
            Assert.Equal("LN0", ele.cPara.sName);
            Assert.Same(ws.GetEleData(enumEleType.Line).cEC_Ele, ele.cEcData);
            Assert.Equal(enumEleContructType.Measure, ele.cCreateData.eContructType);
            // The Un type yields null, and so does a type name that does not match the requested
            // type.
            Assert.Null(ws.CreateNewGeo(enumEleType.Un, "Un", "Measure"));
            Assert.Null(ws.CreateNewGeo(enumEleType.Line, "Circle", "Measure"));
        }

        [Fact]
        public void JudgeGeoTypeFindsWhatThePointsAre()
        {
            // Two equal points make a point; (0,0,0), (1,2,3) and (3,6,9) are collinear, making a
            // line; the next four all satisfy z = 1 + 0.1x + 0.2y, making a plane; the last four
            // span space, so the answer is Un.
            Points(1, 2, 3, 1, 2, 3);
            Assert.Equal(enumEleType.Point, ws.JudgeGeoType());
            Points(0, 0, 0, 1, 2, 3, 3, 6, 9);
            Assert.Equal(enumEleType.Line, ws.JudgeGeoType());
            Points(0, 0, 1, 10, 0, 2, 0, 10, 3, 10, 10, 4);
            Assert.Equal(enumEleType.Plane, ws.JudgeGeoType());
            Points(0, 0, 0, 10, 0, 0, 0, 10, 0, 0, 0, 10);
            Assert.Equal(enumEleType.Un, ws.JudgeGeoType());
            // Judging the type leaves the measured points in place.
            Assert.Equal(4, CPublicHolder.cMeaPointList.Count);
        }

        [Fact]
        public void BuildFitsTheElementAndRecordsIt()
        {
            CElement plane = caller.Measure(enumEleType.Plane, 0, 0, 1, 10, 0, 2, 0, 10, 3, 10, 10, 4);
            // The points lie on z = 1 + 0.1x + 0.2y, so the normal is (-0.1, -0.2, 1) /
            // sqrt(1.05), and the centroid is (5, 5, 2.5), the z mean being (1+2+3+4)/4.
            double n = Math.Sqrt(0.01 + 0.04 + 1);
            Caller.Near(new[] { 5, 5, 2.5, -0.1 / n, -0.2 / n, 1 / n }, Caller.Geo(plane));
            CElement line = caller.Measure(enumEleType.Line, 3, 6, 6, 2, 4, 4, 0, 0, 0);
            // The centroid of (3,6,6), (2,4,4) and (0,0,0) is (5/3, 10/3, 10/3); the expected
            // direction (-1,-2,-2)/3 runs from the first point toward the last.
            Caller.Near(new[] { 5d / 3, 10d / 3, 10d / 3, -1d / 3, -2d / 3, -2d / 3 }, Caller.Geo(line));
            // The first recorded step is named after the plane and holds one ELEMENT command with
            // the type and name.
            CProgNodeData step = caller.addedNodes.First();
            Assert.Equal("PL0", step.Name);
            Assert.Equal("ELEMENT(\"Plane\",\"PL0\")", step.Cmds.Single().sCmd);
            Assert.Same(plane, caller.program.GetNode("PL0").cEle);
            Assert.Equal(1L, ws.GetEleData(enumEleType.Plane).cEC_Ele.nCount);
            Assert.Equal(new[] { plane, line }, caller.updated);

            // A second element under the existing name PL0 is expected to replace the first
            // (AddElement returns 1), go to the end of the list, and clear the shared measured
            // points.
            CElement again = ws.CreateNewGeo(enumEleType.Plane, "Plane", "Measure");
            again.cPara.sName = "PL0";
            CPublicHolder.cMeaPointList.Add(new CPnt(1, 1, 1));
            Assert.Equal(1, ws.AddElement(again));
            Assert.Equal(new[] { line, again }, ws.cElements);
            Assert.Empty(CPublicHolder.cMeaPointList);

            CElement few = ws.CreateNewGeo(enumEleType.Plane, "Plane", "Measure");
            few.cCreateData.cMeaPointList.Add(new CPnt(0, 0, 0));
            few.cCreateData.cMeaPointList.Add(new CPnt(1, 0, 0));
            // Two points are too few for a plane; with bRuning set and a third point the build
            // succeeds, but the element list stays at two, and three steps are recorded in all.
            Assert.False(ws.RunBuildElement(few));
            CPubData.bRuning = true;
            few.cCreateData.cMeaPointList.Add(new CPnt(0, 1, 0));
            Assert.True(ws.RunBuildElement(few));
            Assert.Equal(2, ws.cElements.Count);
            Assert.Equal(3, caller.addedNodes.Count);
        }

        [Fact]
        public void ElementsAreFoundByNameDatumOrBasePlane()
        {
            CElement plane = caller.Measure(enumEleType.Plane, 0, 0, 0, 1, 0, 0, 0, 1, 0);
            CElement point = caller.Measure(enumEleType.Point, 4, 5, 6);
            // The datum label "A" is mapped to the plane's name.
            ws.baseEles.Add("A", "PL0");
            CElementList list = new CElementList();
            // "A" resolves through the datum to PL0, "" and "None" add nothing, "YZ" gives the
            // base plane with normal along X, and "PT0" gives the point, so the list holds three
            // entries.
            Assert.True(ws.GetElementBase(true, new List<string> { "A", "", "None", "YZ", "PT0" }, list));
            Assert.Equal(plane, list[0]);
            Assert.Equal(new double[] { 0, 0, 0, 1, 0, 0 }, Caller.Geo(list[1]));
            Assert.Equal(point, list[2]);
            // With the flag false the label "A" is not found, and the message arrives through
            // fpShowException.
            Assert.False(ws.GetElementBase(false, new List<string> { "A" }, list));
            Assert.Equal("A 元素未找到!", caller.outputs.Single());
            Assert.Same(point, ws.FindEleBase("PT0"));
            Assert.Same(plane, ws.FindEleBase("PL0"));
            // FindEle gives the element's normalized geometry, FindEleBase the element itself; an
            // unknown name gives null.
            Assert.Same(point.cData.NormGeo(), ws.FindEle("PT0"));
            Assert.Null(ws.FindEle("PT9"));
        }

        [Fact]
        public void ResultDataHoldsEveryElementsData()
        {
            // With no elements the result is null, not an empty list.
            Assert.Null(ws.GetResultData());
            CElement point = caller.Measure(enumEleType.Point, 4, 5, 6);
            Assert.Same(point.cData, ws.GetResultData().cDatas.Single());
        }

        [Fact]
        public void NameCountersFollowTheElementNames()
        {
            CElement point = caller.Measure(enumEleType.Point, 4, 5, 6);
            point.cPara.sName = "PT7";
            // After the rename to PT7, resetting zeroes the counter, and SetEleCount sets it one
            // past the highest number in use: 7 + 1 = 8, so the next name is PT8.
            ws.ResetEleCount();
            Assert.Equal(0L, point.cEcData.nCount);
            ws.SetEleCount();
            Assert.Equal(8L, point.cEcData.nCount);
            Assert.Equal("PT8", ws.GetEleData(enumEleType.Point).GetEleName());
            // PT9 raises the counter to 10 and returns 0; PT3 is below it, so the call returns -1
            // and the counter stays at 10.
            Assert.Equal(0, ws.SetSingleElementTypeCount(enumEleType.Point, "PT9", ws.GetEleData(enumEleType.Point)));
            Assert.Equal(-1, ws.SetSingleElementTypeCount(enumEleType.Point, "PT3", ws.GetEleData(enumEleType.Point)));
            Assert.Equal(10L, point.cEcData.nCount);
        }

        [Fact]
        public void AttachPlaneComesInTheCurrentPcs()
        {
            CElement plane = caller.Measure(enumEleType.Plane, 0, 0, 5, 1, 0, 5, 0, 1, 5);
            CElement line = ws.CreateNewGeo(enumEleType.Line, "Line", "Construct");
            CAttPlaneData att = line.cCreateData.cAttPlaneData;
            att.eMode = enumAttachVectorMode.Plane;
            att.sPlaneName = "XZ";
            Assert.Equal(0, ws.GetCurAttachData(line));
            // The XZ base plane has its normal along Y.
            Assert.Equal(1d, att.cActVec.dY);
            CCmdData cmd = new CCmdData();
            string sInfo = "";
            // The origin moves to z = 2, and the system then turns 90 degrees about X.
            ws.cPcsMange.cPcsManageData.Offset_ByGeo(enumPcsType.Act, new CDataCell(new CPnt(0, 0, 2), new CVec(0, 0, 0, false)), new[] { false, false, true }, ref cmd, ref sInfo);
            ws.cPcsMange.cPcsManageData.PlaneRotation(enumPcsType.Act, enumAxis.XPlus, 90, ref cmd, ref sInfo);
            att.sPlaneName = "PL0";
            Assert.Equal(0, ws.GetCurAttachData(line));
            // The plane's centroid (1/3, 1/3, 5) becomes (1/3, 1/3, 3) after the offset; the
            // rotation maps (x, y, z) to (x, z, -y), giving (1/3, 3, -1/3), and the normal (0,0,1)
            // becomes (0,1,0).
            Caller.Near(new double[] { 1d / 3, 3, -1d / 3, 0, 1, 0 }, new[] { att.cActPnt.dX, att.cActPnt.dY, att.cActPnt.dZ, att.cNorVec.dX, att.cNorVec.dY, att.cNorVec.dZ });
            att.sPlaneName = "PL9";
            // For an unknown plane name the call fails, and the attach mode is set back to None.
            Assert.Equal(-1, ws.GetCurAttachData(line));
            Assert.Equal(enumAttachVectorMode.None, att.eMode);
        }

        [Fact]
        public void SetupPcsAlignsOnPlaneLineAndPoint()
        {
            // The part's frame: origin O, Z tilted to (0, 0.6, 0.8), X turned 30 degrees.
            double[] o = { 100, 50, 20 }, ez = { 0, 0.6, 0.8 }, ex = { Math.Sqrt(0.75), 0.4, -0.3 };
            // ey = ez × ex; ex has length 1 (0.75 + 0.16 + 0.09) and is at right angles to ez
            // (0.24 - 0.24), so the three axes are orthonormal.
            double[] ey = { ez[1] * ex[2] - ez[2] * ex[1], ez[2] * ex[0] - ez[0] * ex[2], ez[0] * ex[1] - ez[1] * ex[0] };
            // Maps a flat array of local triples (x, y, z) into machine coordinates o + x·ex +
            // y·ey + z·ez, one component per output entry.
            Func<double[], double[]> m = l => Enumerable.Range(0, l.Length).Select(i => o[i % 3] + l[i - i % 3] * ex[i % 3] + l[i - i % 3 + 1] * ey[i % 3] + l[i - i % 3 + 2] * ez[i % 3]).ToArray();
            CElementList list = new CElementList
            {
                caller.Measure(enumEleType.Plane, m(new double[] { 0, 0, 0, 10, 0, 0, 0, 10, 0, 10, 10, 0 })),
                caller.Measure(enumEleType.Line, m(new double[] { 20, 0, 5, 5, 0, 5 })),
                caller.Measure(enumEleType.Point, m(new double[] { 0, 7, 3 }))
            };
            // The plane sets Z and the z origin (z = 0), the line X and the y origin (y = 0), and
            // the point the x origin (x = 0), so the result equals the frame used to generate the
            // points.
            Assert.Equal(0, ws.SetupPcs(list, 0, "P1"));
            Caller.Near(ex.Concat(ey).Concat(ez).Concat(o).ToArray(), caller.Matrix());
            Caller.Near(new double[] { 5, 5, 0 }, caller.Cur(list[0]));
            // The line's points (20,0,5) and (5,0,5) have the midpoint (12.5, 0, 5).
            Caller.Near(new double[] { 12.5, 0, 5 }, caller.Cur(list[1]));
            Caller.Near(new double[] { 0, 7, 3 }, caller.Cur(list[2]));
            CProgNodeData step = caller.addedNodes.Last();
            Assert.Equal("P1", step.Name);
            // The saved step holds the seven commands of the alignment in this order, ending with
            // SAVE_PCS.
            Assert.Equal(new[] { eMsKey.DEFINE_SPACE_AXIS, eMsKey.OFFSET_BY_GEO, eMsKey.DEFINE_PLANE_AXIS, eMsKey.OFFSET_BY_GEO, eMsKey.OFFSET_BY_GEO, eMsKey.CAL_MACHIN_PARA, eMsKey.SAVE_PCS }, step.Cmds.Select(c => c.sKey));
            Assert.Equal("CAL-MACHIN-PARA(\"X=XPlus\",\"PL0\")", step.Cmds[5].sCmd);
            // The string overload only calls fpSetUpPcs, so its 3 comes back and the text
            // "P2<PL0,LN0" is recorded.
            Assert.Equal(3, ws.SetupPcs("P2", "PL0,LN0"));
            Assert.Equal("P2<PL0,LN0", caller.outputs.Single());
        }

        [Fact]
        public void SetupStepPcsAndSetPcsAlignSetTheXAxis()
        {
            CElement plane = caller.Measure(enumEleType.Plane, 0, 40, 0, 0, 40, 10, 10, 40, 0);
            CElement point = caller.Measure(enumEleType.Point, 3, 45, 2);
            // The plane y = 40 makes its normal the X axis (0,1,0), Y becomes (-1,0,0), and the
            // origin moves only along the normal, to (0,40,0).
            Assert.Equal(0, ws.SetupStepPcs(plane, "P1"));
            Caller.Near(new double[] { 0, 1, 0, -1, 0, 0, 0, 0, 1, 0, 40, 0 }, caller.Matrix());
            // The point (3,45,2) minus the origin is (3,5,2); projecting on X (0,1,0) gives 5, on
            // Y (-1,0,0) gives -3, and z stays 2.
            Caller.Near(new double[] { 5, -3, 2 }, caller.Cur(point));
            CElement line = caller.Measure(enumEleType.Line, 0, 0, 0, 0, 10, 0);
            Assert.Equal(0, ws.SetPcsAlign(line, "P2"));
            // The expected X runs along (0,-1,0) in machine terms, the origin is the line's
            // midpoint (0,5,0), and Z = X × Y = (0,0,-1).
            Caller.Near(new double[] { 0, -1, 0, -1, 0, 0, 0, 0, -1, 0, 5, 0 }, caller.Matrix());
            // Index 0 of the list is the machine system, so both saved systems follow it.
            Assert.Equal(new[] { "P1", "P2" }, ws.cPcsMange.cPcsManageData.cPcsList.Skip(1).Select(p => p.cSysData.sCoordName));
        }

        [Fact]
        public void CalMachinParaTurnsTheSystemWhenXIsNegative()
        {
            caller.Measure(enumEleType.Point, -4, 2, 1);
            CElement right = caller.Measure(enumEleType.Point, 4, 2, 1);
            // PT1 at x = 4 is already on the positive side, so the matrix stays identity.
            Assert.Equal(0, ws.CalMachinPara("X=XPlus", "PT1"));
            Caller.Near(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 }, caller.Matrix());
            // PT0 at x = -4 makes the system turn 180 degrees about Z: X becomes (-1,0,0) and Y
            // becomes (0,-1,0), so (4,2,1) reads as (-4,-2,1).
            Assert.Equal(0, ws.CalMachinPara("X=XPlus", "PT0"));
            Caller.Near(new double[] { -1, 0, 0, 0, -1, 0, 0, 0, 1, 0, 0, 0 }, caller.Matrix());
            Caller.Near(new double[] { -4, -2, 1 }, caller.Cur(right));
            // An unknown name and a setting other than X=XPlus both fail.
            Assert.Equal(-1, ws.CalMachinPara("X=XPlus", "PT9"));
            Assert.Equal(-1, ws.CalMachinPara("Y=YPlus", "PT0"));
        }

        [Fact]
        public void AssistPlaneOfAPlaneOrLineButNotAPoint()
        {
            CElement line = caller.Measure(enumEleType.Line, 1, 1, 0, 1, 1, 4);
            // For the vertical line from (1,1,0) to (1,1,4), the assist plane passes through the
            // midpoint (1,1,2) with the line's direction (0,0,1) as its normal.
            Assert.Equal(0, ws.CalAssistGeometory(line, ""));
            CDataCell cell = line.cData.cAssistPlane;
            Caller.Near(new double[] { 1, 1, 2, 0, 0, 1 }, new[] { cell.cPnt.dX, cell.cPnt.dY, cell.cPnt.dZ, cell.cVec.dX, cell.cVec.dY, cell.cVec.dZ });
            // A point and a null element both give -1.
            Assert.Equal(-1, ws.CalAssistGeometory(caller.Measure(enumEleType.Point, 1, 2, 3), ""));
            Assert.Equal(-1, ws.CalAssistGeometory(null, ""));
        }
    }
}
