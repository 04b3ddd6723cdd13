/*
 * Exercises the workspace reached through a Caller fixture: each test builds state by measuring
 * elements, adding base names, views and step coordinate systems, then checks what the workspace
 * holds or what the caller recorded. xUnit makes a new class instance for each test, so every test
 * starts from its own Caller and workspace. CPubData.bRuning and CPublicHolder.cServerFunction are
 * static, so values set in one test outlive it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeData;
using CoordSystem;
using ElementCalculate;
using EnvironmentConfig.Model;
using Inspect_BLL;
using Inspect_DAL;
using Inspect_Model;
using Xunit;

namespace Inspect_BLL.Tests
{
    public class WorkSpaceTests
    {
        /// <summary>
        /// Every test reads the workspace through ws, which always returns this caller's ws, so the
        /// caller and the tests act on one object.
        /// </summary>
        private readonly Caller caller = new Caller();

        private CWorkSpace ws { get { return caller.ws; } }

        [Fact]
        public void SettingsGiveEachTypeItsDataAndTheDisplayFlags()
        {
            int nNum = 0;
            // The call reports success and returns the minimum point count through the ref
            // argument; a plane needs three.
            Assert.True(ws.getGeoMinPntNums(enumEleType.Plane, ref nNum));
            Assert.Equal(3, nNum);
            Assert.Equal("PL", ws.GetEleData(enumEleType.Plane).cEC_Ele.sNamePrefix);
            Assert.IsType<CEC_EnvPCS>(ws.GetEleData(enumEleType.PCS));
            // ELECTROD has no element data here, so the lookup gives null rather than a default.
            Assert.Null(ws.GetEleData(enumEleType.ELECTROD));
            ws.EnvironmentConfig.envirData.display.bKeepParas = true;
            ws.EnvironmentConfig.envirData.display.bShowError = false;
            // GetEnvDisplay maps a display flag name to 1 for true and 0 for false, and gives -1
            // for a name it does not know.
            Assert.Equal(1, ws.GetEnvDisplay("bKeepParas"));
            Assert.Equal(0, ws.GetEnvDisplay("bShowError"));
            Assert.Equal(-1, ws.GetEnvDisplay("Unknown"));
        }

        /// <summary>
        /// Has no members; it serves only as an identity for the Assert.Same check on the stored
        /// server function.
        /// </summary>
        private sealed class Server : IServerFunction
        {
        }

        /// <summary>
        /// Backup report under the application base directory; the report test deletes it so that
        /// reopening has no fallback.
        /// </summary>
        private string BackUp { get { return AppDomain.CurrentDomain.BaseDirectory + "/TempFolder/ReportTitle_Report.rep"; } }

        [Fact]
        public void SnapshotRestoresProgramDatumsViewsAndPcs()
        {
            CElement plane = caller.Measure(enumEleType.Plane, 0, 0, 0, 1, 0, 0, 0, 1, 0);
            ws.baseEles.Add("A", "PL0");
            // The snapshot holds one plane and base A, so the point, base B, view V1 and step PCS
            // P1 added after it must be gone once it is restored.
            CWorkSpaceData data = ws.GetWorkSpaceData();
            caller.Measure(enumEleType.Point, 1, 2, 3);
            ws.baseEles.Add("B", "PT0");
            ws.CreateNewViewData("V1", new CCamera());
            ws.SetupStepPcs(plane, "P1");
            // SetPcsData alone already returns the active PCS to the machine PCS but leaves the
            // elements alone, so the count is still 2.
            ws.SetPcsData(data);
            Assert.Equal(CPubData.sMachinePCS, ws.cPcsMange.cPcsManageData.cActPcs.cSysData.sCoordName);
            Assert.Equal(2, ws.cElements.Count);
            // The plane counter is zeroed so that the restore must bring back the snapshot's count
            // of 1.
            ws.GetEleData(enumEleType.Plane).cEC_Ele.nCount = 0;
            Assert.True(ws.SetWorkSpace(data));
            Assert.Equal(new[] { plane }, ws.cElements);
            Assert.Equal("PL0", ws.FindEleBase("PL0").cPara.sName);
            Assert.Equal(new[] { "A" }, ws.baseEles.Keys);
            Assert.Empty(ws.CadData.cListView);
            Assert.Equal(new[] { "PL0" }, ws.cProgram.cProGroupList.Single().cProgramNodes.Select(n => n.Name));
            // The restored program list is a different instance from the snapshot's list, so later
            // edits to the program leave the snapshot unchanged.
            Assert.NotSame(data.cProGroupList, ws.cProgram.cProGroupList);
            Assert.Equal(1L, ws.GetEleData(enumEleType.Plane).cEC_Ele.nCount);
        }

        [Fact]
        public void ReportIsSavedBesideTheProjectAndReopened()
        {
            string sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(sFolder, "proj"));
            string sProject = Path.Combine(sFolder, "proj", "F_Project.pro");
            File.WriteAllLines(sProject, new[] { "[FilePath]", "Cad=F.cad", "[Info]", "Name=x" });
            ws.cReportData.cTitleItems["零件"] = "壳体";
            ws.cReportData.cTitleItems["日期"] = "2026-12-13";
            // The report is named after the project, F_Report.rep, and its key is written into
            // [FilePath] just after Cad, ahead of [Info].
            ws.IserOtherData(sFolder, "proj", "F");
            Assert.Equal(new[] { "[FilePath]", "Cad=F.cad", "Report=F_Report.rep", "[Info]", "Name=x" }, File.ReadAllLines(sProject));
            // An existing key is replaced where it stands, at index 2, not appended.
            CWorkSpaceData.WritePrivateProfileString("FilePath", "Report", "G_Report.rep", sProject);
            Assert.Equal("Report=G_Report.rep", File.ReadAllLines(sProject)[2]);

            string sInfo = "";
            ws.cReportData.Init();
            Assert.True(ws.IserOpenOtherData(sFolder, "proj", "F", "F_Report.rep", ref sInfo));
            Assert.Equal("壳体", ws.cReportData.cTitleItems["零件"]);
            // With the project's report deleted, opening still succeeds and the title items return
            // from the BackUp copy.
            File.Delete(Path.Combine(sFolder, "proj", "F_Report.rep"));
            ws.cReportData.Init();
            Assert.True(ws.IserOpenOtherData(sFolder, "proj", "F", "F_Report.rep", ref sInfo));
            Assert.Equal("2026-12-13", ws.cReportData.cTitleItems["日期"]);
            ws.cReportData.Init();
            // The overload with no arguments reads the backup only, restoring both title items.
            Assert.True(ws.IserOpenOtherData());
            Assert.Equal(2, ws.cReportData.cTitleItems.Count);
            File.Delete(BackUp);
            // With both files gone, opening fails and the title items stay empty.
            Assert.False(ws.IserOpenOtherData(sFolder, "proj", "F", "F_Report.rep", ref sInfo));
            Assert.Empty(ws.cReportData.cTitleItems);
            Assert.False(ws.IserOpenOtherData());
            Directory.Delete(sFolder, true);
        }

        [Fact]
        public void ClearReportDataRecordsAStepOutsideARun()
        {
            ws.ClearReportData();
            CPubData.bRuning = true;
            // Both calls clear through the caller, but only one CLEAR_RESULT program step is
            // recorded between them.
            ws.ClearReportData();
            Assert.Equal(2, caller.nClears);
            Assert.Equal(eMsKey.CLEAR_RESULT, caller.addedProgs.Single().sKey);
            // With the clear callback removed, a call outside a run adds no further step.
            ws.fpClearDatas = null;
            CPubData.bRuning = false;
            ws.ClearReportData();
            Assert.Single(caller.addedProgs);
        }

        [Fact]
        public void ClearWorkspaceResetsViewsAndPcsOnlyWhenAsked()
        {
            CElement plane = caller.Measure(enumEleType.Plane, 0, 0, 0, 1, 0, 0, 0, 1, 0);
            ws.baseEles.Add("A", "PL0");
            ws.CreateNewViewData("V1", new CCamera());
            ws.SetupStepPcs(plane, "P1");
            ws.cReportData.cTitleItems["零件"] = "壳体";
            // Passing false, false clears elements, bases and title items but keeps view V1 and
            // the active PCS P1.
            ws.ClearWorkspace(false, false);
            Assert.Empty(ws.cElements);
            Assert.Empty(ws.baseEles);
            Assert.Empty(ws.cReportData.cTitleItems);
            Assert.Single(ws.CadData.cListView);
            Assert.Equal("P1", ws.cPcsMange.cPcsManageData.cActPcs.cSysData.sCoordName);
            // Passing true, true also drops the views and leaves only the machine PCS, which
            // becomes the active one.
            ws.ClearWorkspace(true, true);
            Assert.Empty(ws.CadData.cListView);
            Assert.Equal(CPubData.sMachinePCS, ws.cPcsMange.cPcsManageData.cPcsList.Single().cSysData.sCoordName);
            Assert.Equal(CPubData.sMachinePCS, ws.cPcsMange.cPcsManageData.cActPcs.cSysData.sCoordName);
        }

        [Fact]
        public void CommandsAreHandedOnToTheCaller()
        {
            // Commands with an ELECTROD prefix reach the caller as "value:command"; OTHER-D is not
            // passed on.
            Assert.Equal(0, ws.ExecuteStrCmd("ELECTROD-A", "1"));
            ws.ExecuteStrCmd("ELECTRODPCSVALUE-B", "2");
            ws.ExecuteStrCmd("ELECTRODPCSGEO-C", "3");
            ws.ExecuteStrCmd("OTHER-D", "4");
            // Only ELECTROD output is passed on, and the caller's 7 is returned; PLANE gives 0 and
            // is not recorded.
            Assert.Equal(7, ws.ExecuteReportOutput("ELECTROD", "p1"));
            Assert.Equal(0, ws.ExecuteReportOutput("PLANE", "p2"));
            Assert.Equal(0, ws.ReportOutput((int)enumEleType.ELECTROD, 9, "p3"));
            // The overload keyed by the type number passes on ELECTROD only, so p4 is never
            // recorded.
            ws.ReportOutput((int)enumEleType.Plane, 9, "p4");
            Assert.Equal(new[] { "1:ELECTROD-A", "2:ELECTRODPCSVALUE-B", "3:ELECTRODPCSGEO-C", "ELECTROD=p1", "ELECTROD=p3" }, caller.outputs);
            Server server = new Server();
            ws.SetServerFunction(server);
            // A null argument leaves the stored server in place.
            ws.SetServerFunction(null);
            Assert.Same(server, CPublicHolder.cServerFunction);
        }

        [Fact]
        public void ViewKeepsTheShownElementsAndThePcs()
        {
            CElement plane = caller.Measure(enumEleType.Plane, 0, 0, 0, 1, 0, 0, 0, 1, 0);
            // The hidden first point, PT0, must be left out of the view's element names.
            caller.Measure(enumEleType.Point, 1, 2, 3).cPara.bDisplay = false;
            caller.Measure(enumEleType.Point, 1, 2, 4);
            ws.SetupStepPcs(plane, "P1");
            CCamera camera = new CCamera();
            // The view name is trimmed, and 0 marks success.
            Assert.Equal(0, ws.CreateNewViewData(" V1 ", camera));
            CViewData view = ws.CadData.cListView.Single();
            Assert.Equal(new[] { "PL0", "PT1" }, view.sEleNameList);
            Assert.Equal("V1", view.sViewName);
            Assert.Equal("P1", view.sPcsName);
            Assert.Same(camera, view.cCamera);
            // A blank name or a null camera is rejected with -1.
            Assert.Equal(-1, ws.CreateNewViewData("  ", camera));
            Assert.Equal(-1, ws.CreateNewViewData("V2", null));
        }
    }
}
