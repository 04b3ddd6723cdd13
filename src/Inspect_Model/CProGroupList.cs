/*
 * Manages the ordered list of program groups and forwards name-based node lookups and edits to the
 * matching group. Groups are found by exact name, and the first match wins. Lookups return null or
 * -1 instead of throwing when a group, node or index is missing. Nodes inserted through
 * InsertHasCreateNode are stamped with their group's name. Copy builds a separate tree of groups,
 * nodes, commands, items and cells, while each copied node still points at the same element
 * object.
 */
using System;
using System.Collections.Generic;
using CodeData;

namespace Inspect_Model
{
    /// <summary>
    /// 程序组列表
    /// </summary>
    public class CProGroupList : List<CProGroupBase>
    {
        /// <summary>
        /// 获取组，没有返回 null
        /// </summary>
        public CProGroupBase GetGroup(string gName)
        {
            int nIndex = this.GetGroupNodeIndex(gName);
            return nIndex < 0 ? null : this[nIndex];
        }

        /// <summary>
        /// 查找组，没有返回 null
        /// </summary>
        public CProGroupBase Find(string gName)
        {
            return this.GetGroup(gName);
        }

        /// <summary>
        /// 第一个节点为 nodeName 的组的名字，没有返回 null
        /// </summary>
        public string GetGroupByFirstNode(string nodeName)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Groups without nodes are skipped, and the first group whose first node matches
                // wins.
                if (this[i].cProgramNodes.Count > 0 && this[i].cProgramNodes[0].Name == nodeName)
                {
                    return this[i].gName;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取节点
        /// </summary>
        public CProgNodeData GetNode(string gName, string nodeName)
        {
            CProGroupBase group = this.GetGroup(gName);
            return group == null ? null : group.GetNode(nodeName);
        }

        /// <summary>
        /// 根据序号获取节点，越界返回 null
        /// </summary>
        public CProgNodeData GetNode(int gIndex, int nodeIndex)
        {
            // Both indices are checked against the current counts, so any out-of-range pair yields
            // null.
            if (gIndex < 0 || gIndex >= this.Count || nodeIndex < 0 || nodeIndex >= this[gIndex].cProgramNodes.Count)
            {
                return null;
            }
            return this[gIndex].cProgramNodes[nodeIndex];
        }

        /// <summary>
        /// 获取节点在组内的序号，没有返回 -1
        /// </summary>
        public int GetNodeIndex(string gName, string nodeName)
        {
            CProGroupBase group = this.GetGroup(gName);
            if (group == null)
            {
                return -1;
            }
            // Unlike CProGroupBase's own lookups, an empty nodeName is not rejected here, so ""
            // matches a node whose Name is still empty.
            return group.cProgramNodes.FindIndex(node => node.Name == nodeName);
        }

        /// <summary>
        /// 获取组序号，没有返回 -1
        /// </summary>
        public int GetGroupNodeIndex(string gName)
        {
            // A null gName matches only a group whose gName is null.
            return this.FindIndex(group => group.gName == gName);
        }

        /// <summary>
        /// 把建立好的节点插到组的 index 处，-1 加到最后
        /// </summary>
        public bool InsertHasCreateNode(string gName, CProgNodeData node, int index)
        {
            CProGroupBase group = this.GetGroup(gName);
            if (group == null)
            {
                return false;
            }
            // A negative index, or one equal to or beyond the count, appends. With three nodes,
            // index 1 inserts before the old second node and index 5 appends.
            if (index < 0 || index >= group.cProgramNodes.Count)
            {
                // No check is made here for an existing node with the same name.
                group.cProgramNodes.Add(node);
            }
            else
            {
                group.cProgramNodes.Insert(index, node);
            }
            // The group name is set only after the node is placed, and only when the group exists.
            node.sGroupName = gName;
            return true;
        }

        /// <summary>
        /// 删除组
        /// </summary>
        public bool DeleteGroup(string gName)
        {
            int nIndex = this.GetGroupNodeIndex(gName);
            if (nIndex < 0)
            {
                return false;
            }
            this.RemoveAt(nIndex);
            return true;
        }

        /// <summary>
        /// 删除组中的节点
        /// </summary>
        public bool DeleteNode(string gName, string nodeName)
        {
            int nIndex = this.GetNodeIndex(gName, nodeName);
            if (nIndex < 0)
            {
                return false;
            }
            // The group is looked up again by name; it exists, since GetNodeIndex already found
            // it.
            this.GetGroup(gName).cProgramNodes.RemoveAt(nIndex);
            return true;
        }

        /// <summary>
        /// 在所有组中删除节点
        /// </summary>
        public bool DeleteNode(string nodeName)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Stops at the first group where a removal succeeds, so a name present in several
                // groups is removed only from the earliest one.
                if (this.DeleteNode(this[i].gName, nodeName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 深拷贝，元素共用
        /// </summary>
        public CProGroupList Copy()
        {
            CProGroupList groupList = new CProGroupList();
            for (int i = 0; i < this.Count; i++)
            {
                CProGroupBase group = new CProGroupBase();
                group.gName = this[i].gName;
                for (int j = 0; j < this[i].cProgramNodes.Count; j++)
                {
                    // Nodes are copied in order, so node indices in the copy match the source.
                    group.cProgramNodes.Add(CopyNode(this[i].cProgramNodes[j]));
                }
                groupList.Add(group);
            }
            return groupList;
        }

        private static CProgNodeData CopyNode(CProgNodeData node)
        {
            CProgNodeData newNode = new CProgNodeData();
            newNode.Name = node.Name;
            newNode.sGroupName = node.sGroupName;
            newNode.eNodeType = node.eNodeType;
            // The element is shared, so changes made to it through either list show in both.
            newNode.cEle = node.cEle;
            for (int i = 0; i < node.Cmds.Count; i++)
            {
                // Commands are rebuilt from their text and key, so later edits to the source's
                // command list do not reach the copy.
                newNode.Cmds.Add(new CCmdData(node.Cmds[i].sCmd, node.Cmds[i].sKey));
            }
            for (int i = 0; i < node.ItemList.Count; i++)
            {
                CProgramItem item = new CProgramItem();
                item.eKeyType = node.ItemList[i].eKeyType;
                item.sItemCmd = node.ItemList[i].sItemCmd;
                for (int j = 0; j < node.ItemList[i].cCellList.Count; j++)
                {
                    CProgramCell cell = node.ItemList[i].cCellList[j];
                    // Cells are new objects too, so editing sData in the copy leaves the source
                    // cell unchanged.
                    item.cCellList.Add(new CProgramCell { eKeyType = cell.eKeyType, sData = cell.sData });
                }
                newNode.ItemList.Add(item);
            }
            return newNode;
        }
    }
}
