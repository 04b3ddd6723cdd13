using System;
using System.Collections.Generic;
using System.IO;
using CodeData;
using CoordSystem;
using ElementCalculate;
using Inspect_BLL;
using Inspect_Model;

/// <summary>
/// The caller's part (what the main window does): hands in the delegates, then measures a plane, a
/// line and a point on a part that lies shifted and turned 30 degrees, and sets up a PCS from them.
/// </summary>
internal static class Program
{
    private static void Main()
    {
        CPubData.fpShowException = e => Console.WriteLine("错误: " + e.sMessage);
        CWorkSpace ws = new CWorkSpace();
        CProgram program = ws.cProgram;
        program.fpConvertToItem = (ref CProgramItem item) =>
        {
            foreach (string sPara in item.sItemCmd.Substring(item.sItemCmd.IndexOf('(') + 1).TrimEnd(')').Split(','))
            {
                item.cCellList.Add(new CProgramCell { eKeyType = item.eKeyType, sData = sPara });
            }
            return true;
        };
        program.fpAddGroup = (gName, bChange, bNew) => program.cProGroupList.Add(new CProGroupBase { gName = gName == "" ? "程序" : gName });
        ws.fpAddProgNodeCmd = (cProg, sName, bChange) => program.AddNode(cProg, sName);
        ws.fpAddProg = (eType, sName, cmdList) =>
        {
            CProgNodeData node = new CProgNodeData { Name = eType + "_" + program.GetProgNum(), eNodeType = eType };
            cmdList.ForEach(cmd => node.Cmds.Add(new CCmdData(cmd.sKey.ToString().Replace('_', '-') + "(\"" + string.Join("\",\"", cmd.sParaList) + "\")", cmd.sKey)));
            program.AddNode(node, node.Name);
        };
        ws.fpSetProSingleParam = (sParam, eType) => true;
        ws.phSetPcsMatrixData = d => 0;
        ws.fpUpdateGeo = (ele, bRun) => Console.WriteLine("测得 {0,-4} {1}", ele.cPara.sName, Format(ele.cData.NormGeo()));

        // The part's frame in machine coordinates: origin (100, 50, 20), X turned 30 degrees about Z.
        double c = Math.Cos(Math.PI / 6), s = Math.Sin(Math.PI / 6);
        Func<double, double, double, CPnt> onPart = (x, y, z) => new CPnt(100 + c * x - s * y, 50 + s * x + c * y, 20 + z);
        CElementList elements = new CElementList
        {
            Measure(ws, onPart(0, 0, 0), onPart(40, 0, 0), onPart(0, 30, 0), onPart(40, 30, 0)),
            Measure(ws, onPart(40, 0, -5), onPart(10, 0, -5)),
            Measure(ws, onPart(0, 15, -8))
        };

        string sPcsName = "";
        ws.GetNewPCSName(ref sPcsName);
        ws.SetupPcs(elements, 0, sPcsName);
        double[] matrix = new double[12];
        ws.cPcsMange.cPcsManageData.cActPcs.cSysData.cMatrix.GetData(ref matrix);
        Console.WriteLine("坐标系 {0}: {1}", sPcsName, string.Join(" ", Array.ConvertAll(matrix, d => d.ToString("0.###"))));
        CNormalGeometory point = ws.FindEle("PT0");
        double dX = 0, dY = 0, dZ = 0;
        point.GetCurXYZ(ws.cPcsMange, ref dX, ref dY, ref dZ);
        Console.WriteLine("PT0 在 {0} 中: {1:0.###} {2:0.###} {3:0.###}", sPcsName, dX, dY, dZ);
        foreach (CProGroupBase group in program.cProGroupList)
        {
            group.cProgramNodes.ForEach(node => Console.WriteLine("步骤 {0}/{1}: {2}", group.gName, node.Name, string.Join(" ", node.Cmds.ConvertAll(cmd => cmd.sCmd))));
        }

        string sFolder = Path.Combine(Path.GetTempPath(), "inspect_example");
        Directory.CreateDirectory(Path.Combine(sFolder, "proj"));
        ws.cReportData.cTitleItems["零件"] = "壳体";
        ws.IserOtherData(sFolder, "proj", "F");
        ws.cReportData.Init();
        string sInfo = "";
        bool bOpen = ws.IserOpenOtherData(sFolder, "proj", "F", "F_Report.rep", ref sInfo);
        Console.WriteLine("报告重新打开: {0}, 零件={1}", bOpen, ws.cReportData.cTitleItems["零件"]);
    }

    /// <summary>
    /// Puts the points in the shared list, as the machine does, judges their type and builds that element.
    /// </summary>
    private static CElement Measure(CWorkSpace ws, params CPnt[] pnts)
    {
        CPublicHolder.cMeaPointList.AddRange(pnts);
        enumEleType eType = ws.JudgeGeoType();
        CElement ele = ws.CreateNewGeo(eType, eType.ToString(), enumEleContructType.Measure.ToString());
        ele.cCreateData.cMeaPointList = CPublicHolder.cMeaPointList.Copy();
        ws.RunBuildElement(ele);
        return ele;
    }

    private static string Format(CNormalGeometory g)
    {
        return string.Format("XYZ {0:0.###} {1:0.###} {2:0.###}  IJK {3:0.###} {4:0.###} {5:0.###}", g.X.dActualValue, g.Y.dActualValue, g.Z.dActualValue, g.I.dActualValue, g.J.dActualValue, g.K.dActualValue);
    }
}
