/*
 * Checks creating, saving and loading part coordinate systems through the workspace, and drives
 * CPcsManageData's axis, offset and rotation operations directly on the active system. Each result
 * is compared with the twelve-value matrix worked out by hand. The constant s is sqrt(0.5), the
 * cosine of 45 degrees, and appears wherever an axis lies on a diagonal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeData;
using CoordSystem;
using ElementCalculate;
using Inspect_BLL;
using Inspect_Model;
using Xunit;

namespace Inspect_BLL.Tests
{
    public class PcsTests
    {
        private readonly Caller caller = new Caller();

        private CWorkSpace ws { get { return caller.ws; } }

        private CPcsManageData pcs { get { return ws.cPcsMange.cPcsManageData; } }

        private static readonly double s = Math.Sqrt(0.5);

        /// <summary>
        /// A zero vector marks a cell used only for its point, as in the offsets.
        /// </summary>
        private static CDataCell Cell(double x, double y, double z, double i, double j, double k)
        {
            return new CDataCell(new CPnt(x, y, z), new CVec(i, j, k, false));
        }

        [Fact]
        public void NewPcsTakesTheNextName()
        {
            CCoordSystem sys = new CCoordSystem();
            Assert.True(ws.CreateNewPCS(ref sys));
            string sName = "";
            Assert.True(ws.GetNewPCSName(ref sName));
            // The first new system is named PCS0 from the PCS counter; with the counter set to 4
            // the next name is PCS4.
            Assert.Equal("PCS0", sys.cSysData.sCoordName);
            ws.GetEleData(enumEleType.PCS).cEC_Ele.nCount = 4;
            Assert.True(ws.GetNewPCSName(ref sName));
            Assert.Equal("PCS4", sName);
        }

        [Fact]
        public void SavePcsStoresTheSystemAndRecordsTheStep()
        {
            CCmdData cmd = new CCmdData();
            string sInfo = "";
            // Moves the active origin to (1,2,3) on all three axes.
            pcs.Offset_ByGeo(enumPcsType.Act, Cell(1, 2, 3, 0, 0, 0), new[] { true, true, true }, ref cmd, ref sInfo);
            // The name is trimmed, and the matrix sent to phSetPcsMatrixData is identity with
            // origin (1,2,3).
            Assert.Equal(0, ws.SavePcs(" P1 ", "OLD", null));
            Assert.Equal("P1", pcs.cActPcs.cSysData.sCoordName);
            Assert.Equal(new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 1, 2, 3 }, caller.matrices.Last());
            CProgNodeData step = caller.addedNodes.Single();
            Assert.Equal("SAVE-PCS(\"P1\")", step.Cmds.Single().sCmd);
            Assert.Equal(eMsKey.SAVE_PCS, step.Cmds.Single().sKey);
            Assert.Same(step, caller.program.GetNode("P1"));
            Assert.Equal(1L, ws.GetEleData(enumEleType.PCS).cEC_Ele.nCount);
            // The machine system's name cannot be used for a saved system.
            Assert.Equal(-1, ws.SavePcs(CPubData.sMachinePCS, "OLD", null));

            pcs.Offset_ByGeo(enumPcsType.Act, Cell(1, 0, 0, 0, 0, 0), new[] { true, false, false }, ref cmd, ref sInfo);
            // Saving P2 in place of P1 replaces P1 in the system list, and the step named P1 is
            // replaced as well, leaving G0[P2].
            Assert.Equal(0, ws.SavePcs("P2", "P1", new CProgNodeData()));
            Assert.Equal(new[] { CPubData.sMachinePCS, "P2" }, pcs.cPcsList.Select(p => p.cSysData.sCoordName));
            Assert.Equal("G0[P2]", string.Join(" ", caller.program.cProGroupList.Select(g => g.gName + "[" + string.Join(",", g.cProgramNodes.Select(n => n.Name)) + "]")));
        }

        [Fact]
        public void LoadPcsMakesASavedSystemCurrent()
        {
            CCmdData cmd = new CCmdData();
            string sInfo = "";
            pcs.Offset_ByGeo(enumPcsType.Act, Cell(5, 0, 0, 0, 0, 0), new[] { true, false, false }, ref cmd, ref sInfo);
            ws.SavePcs("P1", "P1", null);
            Assert.Equal(0, ws.LoadPcs(CPubData.sMachinePCS));
            // Loading the machine system puts the origin's x back to 0, while the Nor system keeps
            // the machine name.
            Assert.Equal(0d, caller.Matrix()[9]);
            Assert.Equal(CPubData.sMachinePCS, pcs.cNorPcs.cSysData.sCoordName);
            Assert.Equal(0, ws.LoadPcs("P1"));
            Assert.Equal(5d, caller.Matrix()[9]);
            Assert.Equal(5d, caller.matrices.Last()[9]);
            Assert.Equal(CPubData.sMachinePCS, pcs.cNorPcs.cSysData.sCoordName);
            // Each load in the Act system records one LOAD_PCS command through fpAddProg, with the
            // system name as its only parameter.
            Assert.Equal(new[] { eMsKey.LOAD_PCS, eMsKey.LOAD_PCS }, caller.addedProgs.Select(p => p.sKey));
            Assert.Equal("P1", caller.addedProgs.Last().sParaList.Single());
            Assert.Equal(-1, ws.LoadPcs("none"));
            CPubData.bRuning = true;
            // While running, loading into the Nor system changes its name and records no command,
            // so the count stays at 2.
            Assert.Equal(0, ws.LoadPcs("P1", enumPcsType.Nor));
            Assert.Equal("P1", pcs.cNorPcs.cSysData.sCoordName);
            Assert.Equal(2, caller.addedProgs.Count);
        }

        [Fact]
        public void Operations_GiveTheSystemThatHandArithmeticGives()
        {
            CElement pnt = caller.Measure(enumEleType.Point, 10, 20, 30);
            CCmdData cmd = new CCmdData();
            string sInfo = "";
            // The vector (0,1,1) becomes Z = (0, s, s), and Y follows as (0, s, -s), with X
            // unchanged.
            Assert.Equal(0, pcs.DefineSpaceAxis(enumPcsType.Act, Cell(0, 0, 0, 0, 1, 1), enumAxis.ZPlus, ref cmd, ref sInfo, false));
            Assert.Equal(eMsKey.DEFINE_SPACE_AXIS, cmd.sKey);
            Assert.StartsWith("DEFINE-SPACE-AXIS(\"ZPlus\"", cmd.sCmd);
            // Only z is offset: the point (10,20,30) projects onto Z as 50s, so the origin is
            // 50s·(0,s,s) = (0,25,25).
            pcs.Offset_ByGeo(enumPcsType.Act, ((CSpecialGeometory)pnt.cData.NormGeo()).cDataCell.copy_pcs(ws.cPcsMange), new[] { false, false, true }, ref cmd, ref sInfo);
            Caller.Near(new[] { 1, 0, 0, 0, s, -s, 0, s, s, 0, 25, 25 }, caller.Matrix());
            // The point minus the origin is (10,-5,5): x is 10, on Y (0,s,-s) it is -5s - 5s =
            // -10s, and on Z it is 0.
            Caller.Near(new[] { 10, -10 * s, 0 }, caller.Cur(pnt));
            // Turning 90 degrees about Z+ makes the new X the old Y and the new Y minus the old X,
            // so (10, -10s, 0) reads as (-10s, -10, 0).
            pcs.PlaneRotation(enumPcsType.Act, enumAxis.ZPlus, 90, ref cmd, ref sInfo);
            Assert.Equal("PLANE-ROTATION(\"ZPlus\",\"90\")", cmd.sCmd);
            Caller.Near(new[] { -10 * s, -10, 0 }, caller.Cur(pnt));
            Caller.Near(new[] { 0, s, -s, -1, 0, 0, 0, s, s, 0, 25, 25 }, caller.Matrix());
            // Turning the same angle about ZMinus undoes the rotation exactly.
            pcs.PlaneRotation(enumPcsType.Act, enumAxis.ZMinus, 90, ref cmd, ref sInfo);
            Caller.Near(new[] { 1, 0, 0, 0, s, -s, 0, s, s, 0, 25, 25 }, caller.Matrix());
        }

        [Fact]
        public void Axes_MinusAxisPointsAgainstTheVectorAndZeroChangesNothing()
        {
            CCmdData cmd = new CCmdData();
            string sInfo = "";
            // The vector (0,0,2) is normalized and taken against ZMinus, so Z = (0,0,-1), and Y
            // flips to (0,-1,0) to keep the system right-handed.
            pcs.DefineSpaceAxis(enumPcsType.Act, Cell(0, 0, 0, 0, 0, 2), enumAxis.ZMinus, ref cmd, ref sInfo, false);
            Caller.Near(new double[] { 1, 0, 0, 0, -1, 0, 0, 0, -1, 0, 0, 0 }, caller.Matrix());
            // The expected values match reading (1,1,5) in the current system: in machine terms it
            // is (1,-1,-5); dropping the Z part and normalizing gives Y = (s,-s,0), and X = Y × Z
            // = (s,s,0).
            pcs.DefinePlaneAxis(enumPcsType.Act, Cell(0, 0, 0, 1, 1, 5), enumAxis.YPlus, ref cmd, ref sInfo, false);
            Caller.Near(new double[] { s, s, 0, s, -s, 0, 0, 0, -1, 0, 0, 0 }, caller.Matrix());
            Assert.Equal("", sInfo);
            // A zero vector and a plane vector along Z give -1 with a message, and the last check
            // shows that a failed call leaves the matrix as it was.
            Assert.Equal(-1, pcs.DefineSpaceAxis(enumPcsType.Act, Cell(0, 0, 0, 0, 0, 0), enumAxis.XPlus, ref cmd, ref sInfo, false));
            Assert.NotEqual("", sInfo);
            sInfo = "";
            Assert.Equal(-1, pcs.DefinePlaneAxis(enumPcsType.Act, Cell(0, 0, 0, 0, 0, 1), enumAxis.XPlus, ref cmd, ref sInfo, false));
            Assert.NotEqual("", sInfo);
            Caller.Near(new double[] { s, s, 0, s, -s, 0, 0, 0, -1, 0, 0, 0 }, caller.Matrix());
        }
    }
}
