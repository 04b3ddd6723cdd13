/*
 * Checks CProgram as an ordered list of named groups, each holding named steps whose commands and
 * items convert into each other. TwoGroups builds a fixed layout through the fpAddGroup delegate
 * wired by Caller. Tests then cover the static insert location in CPubData.cInsertLocName, lookups
 * by name or index, where added steps land, replacement, deletion, collecting parameters from
 * earlier steps, and the name checks. Names gives the whole layout as one string, so one assertion
 * checks both the order and the grouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeData;
using Inspect_BLL;
using Inspect_Model;
using Xunit;

namespace Inspect_BLL.Tests
{
    public class ProgramTests
    {
        private readonly Caller caller = new Caller();

        private CProgram program { get { return caller.program; } }

        /// <summary>
        /// Groups A [a1 a2] and B [b1], added through AddNode(gName, …).
        /// </summary>
        private void TwoGroups()
        {
            program.fpAddGroup("A", false, true);
            program.fpAddGroup("B", false, true);
            // AddNode with a group name puts the step at the end of that group and returns 0.
            Assert.Equal(0, program.AddNode("A", Caller.Step("a1", enumProgNodeType.检测循环始, eMsKey.第几种工件, "P1"), "a1"));
            Assert.Equal(0, program.AddNode("A", Caller.Step("a2", enumProgNodeType.侧头选择, eMsKey.探针选择, "T1"), "a2"));
            Assert.Equal(0, program.AddNode("B", Caller.Step("b1", enumProgNodeType.探针开关, eMsKey.探针口选择, "A0"), "b1"));
        }

        private string Names()
        {
            // Formats the layout as, for example, "A[a1,a2] B[b1]".
            return string.Join(" ", program.cProGroupList.Select(g => g.gName + "[" + string.Join(",", g.cProgramNodes.Select(n => n.Name)) + "]"));
        }

        [Fact]
        public void CommandsAndItemsConvertBothWays()
        {
            CProgNodeData node = Caller.Step("a1", enumProgNodeType.检测循环始, eMsKey.第几种工件, "P1");
            // A command with empty text yields no item, so the node ends with two items, not
            // three.
            node.Cmds.Add(new CCmdData("", eMsKey.工件坐标系));
            node.Cmds.Add(new CCmdData("工件坐标系(\"W1\",\"W2\")", eMsKey.工件坐标系));
            program.ConvertToItem(ref node);
            Assert.Equal(new[] { "第几种工件(\"P1\")", "工件坐标系(\"W1\",\"W2\")" }, node.ItemList.Select(i => i.sItemCmd));
            // Cells keep their quotes, and index 1 selects the second parameter.
            Assert.Equal("\"W2\"", node.GetNode(eMsKey.工件坐标系, 1).sData);
            program.CorvertToCmd(ref node);
            Assert.Equal(new[] { eMsKey.第几种工件, eMsKey.工件坐标系 }, node.Cmds.Select(c => c.sKey));

            TwoGroups();
            CProgNodeData a2 = program.GetNode("A", "a2");
            a2.ItemList[0].sItemCmd = "探针选择(\"T9\")";
            // Rebuilds the commands of the step at index 1 in group A from its edited item.
            program.ConverToCmdByIndex("A", 1);
            Assert.Equal("探针选择(\"T9\")", a2.Cmds.Single().sCmd);
        }

        [Fact]
        public void InsertLocationResolvesToAGroup()
        {
            TwoGroups();
            Assert.True(program.SetInsertNode("b1"));
            // A known step name becomes the insert location; the unknown name that follows leaves
            // it unchanged.
            Assert.Equal("b1", CPubData.cInsertLocName);
            // b1 is the first step of B, so its group is found; a2 is not first in A, so the
            // result is "" unless the group is passed in.
            Assert.Equal("B", program.GetGroupNameByInsName());
            program.SetInsertNode("nowhere");
            Assert.Equal("b1", CPubData.cInsertLocName);
            program.SetInsertNode("a2");
            Assert.Equal("", program.GetGroupNameByInsName());
            Assert.Equal("A", program.GetGroupNameByInsName("A"));
            program.DeleteNode("a2");
            // With a2 deleted, the call with no name returns false and sets the location to "B".
            Assert.False(program.SetInsertNode());
            Assert.Equal("B", CPubData.cInsertLocName);
        }

        [Fact]
        public void LookUpsFindGroupsStepsItemsAndCells()
        {
            TwoGroups();
            CProgNodeData found = null;
            Assert.Equal("B", program.GetGroup("B").gName);
            // Only a group's first step finds the group.
            Assert.Equal("B", program.GetGroupByFirstNode("b1"));
            Assert.Null(program.GetGroupByFirstNode("a2"));
            Assert.Equal("A", program.GetNode("a2").sGroupName);
            Assert.Same(program.GetNode("a2"), program.GetNode("A", "a2"));
            // Indexes are group first, then step; an index past the end gives null.
            Assert.Equal("b1", program.GetNode(1, 0).Name);
            Assert.Null(program.GetNode(1, 1));
            Assert.Equal(1, program.GetNodeIndex("A", "a2"));
            Assert.Equal(-1, program.GetNodeIndex("B", "a2"));
            Assert.Equal(enumProgNodeType.侧头选择, program.GetNodeTypeByNodeName("a2", ref found));
            Assert.Equal("a2", found.Name);
            // A group name reports 组信息 and an unknown name 自动编程不可用.
            Assert.Equal(enumProgNodeType.组信息, program.GetNodeTypeByNodeName("B", ref found));
            Assert.Equal(enumProgNodeType.自动编程不可用, program.GetNodeTypeByNodeName("zz", ref found));
            Assert.True(program.IsExistNodeName("B") && program.IsExistNodeName("b1") && !program.IsExistNodeName("zz"));
            Assert.Equal("探针选择(\"T1\")", program.GetNode("A", "a2", "探针选择").sItemCmd);
            Assert.Null(program.GetNode("B", "a2", "探针选择"));
            Assert.Equal("\"T1\"", program.GetNode("A", "a2", "探针选择", "探针选择").sData);
            Assert.Null(program.GetNode("A", "a2", "探针选择", "安全运行"));
            Assert.Equal("\"A0\"", program.GetNode("B", "b1", eMsKey.探针口选择, 0).sData);
            Assert.Null(program.GetNode("B", "b1", eMsKey.探针口选择, 1));
            Assert.Equal(1, program.GetGroupNodeIndex("B"));
            string sGroup = "x";
            Assert.Equal(0, program.GetGroupNameByIndex(1, ref sGroup));
            Assert.Equal("B", sGroup);
            // Index 2 is past the two groups, so the call returns -2 and empties the name.
            Assert.Equal(-2, program.GetGroupNameByIndex(2, ref sGroup));
            Assert.Equal("", sGroup);
        }

        [Fact]
        public void AddedStepsGoAfterTheInsertLocation()
        {
            TwoGroups();
            CPubData.cInsertLocName = "a1";
            // The location a1 puts n1 right after it; the location "B" is a group name, so n2 goes
            // to the end of B, and index 0 puts n3 at the front.
            Assert.Equal(0, program.AddNode(Caller.Step("n1", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X"), "n1"));
            CPubData.cInsertLocName = "B";
            Assert.Equal(0, program.AddNode(Caller.Step("n2", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X"), "n2"));
            Assert.True(program.InsertHasCreateNode("B", Caller.Step("n3", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X"), 0));
            Assert.False(program.InsertHasCreateNode("C", Caller.Step("n4", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X")));
            Assert.Equal("A[a1,n1,a2] B[n3,b1,n2]", Names());
            Assert.Equal("B", program.GetNode("n3").sGroupName);
            // Adding a step also converts its command into an item.
            Assert.Single(program.GetNode("n2").ItemList);
        }

        [Fact]
        public void AddNode_ReplacesAStepOfTheSameNameInPlace()
        {
            TwoGroups();
            CPubData.cInsertLocName = "a1";
            CProgNodeData node = Caller.Step("a2", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X");
            // A step with an existing name replaces that step in its own place, ignoring the
            // insert location.
            Assert.Equal(0, program.AddNode(node, "a2"));
            Assert.Equal("A[a1,a2] B[b1]", Names());
            Assert.Same(node, program.GetNode("A", "a2"));
            CProgNodeData first = Caller.Step("b1", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "Y");
            Assert.Equal(0, program.AddNode(first, "b1"));
            Assert.Same(first, program.GetNode("B", "b1"));
        }

        [Fact]
        public void AddNode_OnAnEmptyProgramLeavesTheStepInTheNewGroup()
        {
            CProgNodeData node = Caller.Step("s1", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X");
            // With no groups, fpAddGroup creates G0 and the step goes there; an unknown group name
            // gives -1.
            Assert.Equal(0, program.AddNode(node, "s1"));
            Assert.Equal("G0[s1]", Names());
            Assert.Equal("G0", node.sGroupName);
            Assert.Equal(-1, program.AddNode("none", Caller.Step("s2", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X"), "s2"));
        }

        [Fact]
        public void ModifyNodeReplacesTheNamedStep()
        {
            TwoGroups();
            CProgNodeData node = Caller.Step("a9", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X");
            // The new step takes a1's place, is given the group name A and gets its items; an
            // unknown group gives null.
            Assert.Same(node, program.ModifyNode(node, "A", "a1"));
            Assert.Equal("A[a9,a2] B[b1]", Names());
            Assert.Equal("A", node.sGroupName);
            Assert.Single(node.ItemList);
            Assert.Null(program.ModifyNode(node, "C", "a2"));
        }

        [Fact]
        public void DeleteGroupsAndSteps()
        {
            TwoGroups();
            Assert.True(program.DeleteNode("A", "a1"));
            Assert.False(program.DeleteNode("B", "a2"));
            Assert.True(program.DeleteNode("b1"));
            Assert.False(program.DeleteNode("b1"));
            Assert.True(program.DeleteGroup("A"));
            Assert.False(program.DeleteGroup("A"));
            Assert.Equal("B[]", Names());
        }

        [Fact]
        public void ParamsComeFromTheNearestSettingStepBefore()
        {
            TwoGroups();
            program.AddNode("A", Caller.Step("mv", enumProgNodeType.移动方式设置, eMsKey.安全运行, "2"), "mv");
            program.AddNode("B", Caller.Step("p2", enumProgNodeType.检测循环始, eMsKey.第几种工件, "P2"), "p2");
            program.AddNode("B", Caller.Step("mv5", enumProgNodeType.移动方式设置, eMsKey.安全运行, "5"), "mv5");
            program.AddNode("B", Caller.Step("end", enumProgNodeType.Pcs, eMsKey.LOAD_PCS, "X"), "end");
            program.AddNode("B", Caller.Step("p3", enumProgNodeType.检测循环始, eMsKey.第几种工件, "P3"), "p3");
            CProgParams cParams = null;
            // Walking back from "end": P2 comes from p2, T1 from a2 in group A, A0 from b1, and
            // the move mode from mv5 with "5"; p3 comes after "end" and is not used.
            Assert.Equal("", program.GetParams("end", ref cParams));
            Assert.Equal(new[] { "P2", "T1", "A0" }, new[] { cParams.sPCSName, cParams.sProbeName, cParams.sProbePntName });
            Assert.Equal(enumMoveMode.安全点移动, cParams.eMoveMode);

            CProgParams cPart = null;
            // Before mv only a1 and a2 exist, so the probe port stays null and the partial result
            // comes with the message.
            Assert.Equal("缺少程序参数!", program.GetParams("mv", ref cPart));
            Assert.Equal("P1", cPart.sPCSName);
            Assert.Null(cPart.sProbePntName);
        }

        [Fact]
        public void GetProSingleParam_FallsBackToThePcsCell()
        {
            CProgNodeData node = Caller.Step("p", enumProgNodeType.检测循环始, eMsKey.工件坐标系, "W1");
            program.ConvertToItem(ref node);
            Assert.Equal("W1", program.GetProSingleParam(node));
            node.eNodeType = enumProgNodeType.Pcs;
            // Once the node type is Pcs, the result is "".
            Assert.Equal("", program.GetProSingleParam(node));
        }

        [Fact]
        public void EleNameIsOkRefusesEmptyAndRepeatedNames()
        {
            TwoGroups();
            string sInfo = "";
            // A name made only of spaces is refused, and " a2 " is trimmed and collides with an
            // existing step.
            Assert.False(program.EleNameIsOk("  ", "a1", ref sInfo));
            Assert.Equal("名字不能为空!", sInfo);
            Assert.False(program.EleNameIsOk(" a2 ", "a1", ref sInfo));
            Assert.Equal("名字不能重复!", sInfo);
            // Keeping the old name is accepted, and a group name such as "B" does not count as a
            // repeat.
            Assert.True(program.EleNameIsOk("a1", "a1", ref sInfo));
            Assert.True(program.EleNameIsOk("B", "a1", ref sInfo));
        }

        [Fact]
        public void GetProgNumCountsEveryStep()
        {
            // The count covers steps in all groups; an empty program gives 0.
            Assert.Equal(0, program.GetProgNum());
            TwoGroups();
            Assert.Equal(3, program.GetProgNum());
        }
    }
}
