/*
 * Builds a workspace for the tests, wires each of its delegates to append what it receives to a
 * public list, and returns fixed codes so the tests can see those codes passed through. Node and
 * group delegates forward into the workspace's own program, so steps recorded here also exist in
 * that program. The constructor resets the static CPubData and CPublicHolder state that all tests
 * share, and the assembly attribute turns off parallel test runs so that this shared state is not
 * changed by two tests at once. Measure, Cur, Matrix, Geo and Near let a test build elements and
 * compare coordinates.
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

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Inspect_BLL.Tests
{
    /// <summary>
    /// The caller's part, as the example does it: a workspace whose delegates feed its own program,
    /// and a record of what reached each delegate.
    /// </summary>
    internal class Caller
    {
        public readonly CWorkSpace ws = new CWorkSpace();
        /// <summary>
        /// Holds every node the workspace passes to fpAddProgNodeCmd, in order; the same node is
        /// then added to the program.
        /// </summary>
        public readonly List<CProgNodeData> addedNodes = new List<CProgNodeData>();
        public readonly List<CCmdSingleData> addedProgs = new List<CCmdSingleData>();
        public readonly List<double[]> matrices = new List<double[]>();
        public readonly List<string> singleParams = new List<string>();
        public readonly List<string> outputs = new List<string>();
        public readonly List<CElement> updated = new List<CElement>();
        public int nClears;

        public CProgram program { get { return ws.cProgram; } }

        public Caller()
        {
            // These flags, the insert location and the measured points are static, so without this
            // reset a value set by one test would carry into the next.
            CPubData.bRuning = false;
            CPubData.IsSettingProParams = false;
            CPubData.cInsertLocName = "";
            // Shown exceptions land in outputs, which is where tests read messages such as "A
            // 元素未找到!".
            CPubData.fpShowException = e => outputs.Add(e.sMessage);
            CPublicHolder.ClearMeasuredPoint();
            program.fpConvertToItem = ConvertToItem;
            // An empty group name becomes "G" plus the current group count, so the first unnamed
            // group is "G0"; the two flags are ignored.
            program.fpAddGroup = (gName, bChange, bNew) => program.cProGroupList.Add(new CProGroupBase { gName = gName == "" ? "G" + program.cProGroupList.Count : gName });
            // The return code of program.AddNode goes back to the workspace unchanged.
            ws.fpAddProgNodeCmd = (cProg, sName, b) => { addedNodes.Add(cProg); return program.AddNode(cProg, sName); };
            ws.fpAddProg = (eType, sName, cmdList) => addedProgs.AddRange(cmdList);
            ws.fpSetProSingleParam = (sParam, eType) => { singleParams.Add(sParam); return true; };
            ws.phSetPcsMatrixData = d => { matrices.Add(d); return 0; };
            ws.fpClearDatas = () => nClears++;
            ws.fpUpdateGeo = (ele, bRun) => updated.Add(ele);
            ws.fpSetElectordConfig = (nType, sKey, sValue) => { outputs.Add(nType + ":" + sKey); return 0; };
            // The distinctive return values 7 and 3 let a test confirm that the workspace hands
            // back whatever the delegate returns.
            ws.fpOutputReport = (sKey, sValue) => { outputs.Add(sKey + "=" + sValue); return 7; };
            ws.fpSetUpPcs = (sPcsName, sNames) => { outputs.Add(sPcsName + "<" + sNames); return 3; };
        }

        /// <summary>
        /// Each quoted parameter of KEY("a","b") becomes a cell of the item's key; an empty command is refused.
        /// </summary>
        public static bool ConvertToItem(ref CProgramItem item)
        {
            if (string.IsNullOrEmpty(item.sItemCmd))
            {
                return false;
            }
            // For KEY("a","b"), the text after the first '(' is "\"a\",\"b\")"; TrimEnd drops the
            // ')', and the split gives the cells "\"a\"" and "\"b\"", quotes kept. With no '('
            // IndexOf gives -1, so the whole command is used.
            string sParas = item.sItemCmd.Substring(item.sItemCmd.IndexOf('(') + 1).TrimEnd(')');
            foreach (string sPara in sParas.Split(','))
            {
                item.cCellList.Add(new CProgramCell { eKeyType = item.eKeyType, sData = sPara });
            }
            return true;
        }

        public static CProgNodeData Step(string sName, enumProgNodeType eType, eMsKey eKey, string sValue)
        {
            CProgNodeData node = new CProgNodeData { Name = sName, eNodeType = eType };
            // Underscores in the key become hyphens, so LOAD_PCS with "X" gives the command
            // LOAD-PCS("X").
            node.Cmds.Add(new CCmdData(eKey.ToString().Replace('_', '-') + "(\"" + sValue + "\")", eKey));
            return node;
        }

        /// <summary>
        /// Measures an element of that type from the points, through the workspace.
        /// </summary>
        public CElement Measure(enumEleType eType, params double[] xyz)
        {
            CElement ele = ws.CreateNewGeo(eType, eType.ToString(), enumEleContructType.Measure.ToString());
            // The array is read as x, y, z triples, so its length must be a multiple of three or
            // the last read runs past the end.
            for (int i = 0; i < xyz.Length; i += 3)
            {
                ele.cCreateData.cMeaPointList.Add(new CPnt(xyz[i], xyz[i + 1], xyz[i + 2]));
            }
            // Failing here stops the test at the build itself rather than at a later comparison.
            Assert.True(ws.RunBuildElement(ele));
            return ele;
        }

        public double[] Cur(CElement ele)
        {
            double x = 0, y = 0, z = 0;
            // The coordinates come back in the current part system held by
            // CPublicHolder.cPcsManage, not in machine coordinates.
            ele.cData.NormGeo().GetCurXYZ(CPublicHolder.cPcsManage, ref x, ref y, ref z);
            return new[] { x, y, z };
        }

        public double[] Matrix()
        {
            double[] d = new double[12];
            // The twelve values are the X, Y and Z axis vectors followed by the origin; the tests
            // read index 9 as the origin's x.
            ws.cPcsMange.cPcsManageData.cActPcs.cSysData.cMatrix.GetData(ref d);
            return d;
        }

        public static void Near(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                // The absolute tolerance is 1e-9, and the failure message lists the whole actual
                // array to show which axis went wrong.
                Assert.True(Math.Abs(expected[i] - actual[i]) < 1e-9, "value " + i + ": expected " + expected[i] + ", got " + actual[i] + " in [" + string.Join(", ", actual) + "]");
            }
        }

        public static double[] Geo(CElement ele)
        {
            CNormalGeometory g = ele.cData.NormGeo();
            // Point first, then direction: x, y, z, i, j, k.
            return new[] { g.X.dActualValue, g.Y.dActualValue, g.Z.dActualValue, g.I.dActualValue, g.J.dActualValue, g.K.dActualValue };
        }
    }
}
