/*
 * Holds a named, ordered list of program nodes and finds nodes by name, then narrows the search to
 * an item or cell inside a node. Every name-based lookup and edit goes through the private
 * IndexOf. They therefore all share its rules: a null or empty name matches nothing, and the first
 * node with a given name wins. Nodes can be added next to a named position, replaced in place, or
 * have their commands rebuilt from their items.
 */
using System;
using System.Collections.Generic;
using CodeData;

namespace Inspect_Model
{
    /// <summary>
    /// 程序组
    /// </summary>
    public class CProGroupBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CProGroupBase()
        {
            this.gName = "";
            // Starts with an empty list, so lookups and adds work without a null check.
            this.cProgramNodes = new List<CProgNodeData>();
        }

        /// <summary>
        /// 组名
        /// </summary>
        public string gName { get; set; }

        /// <summary>
        /// 组内的节点
        /// </summary>
        public List<CProgNodeData> cProgramNodes { get; set; }

        /// <summary>
        /// 根据节点名获取节点
        /// </summary>
        public CProgNodeData GetNode(string nodeName)
        {
            int nIndex = this.IndexOf(nodeName);
            // Returns null rather than throwing when the name is empty or absent.
            return nIndex < 0 ? null : this.cProgramNodes[nIndex];
        }

        /// <summary>
        /// 获取节点中第一个类型名为 programName 的项
        /// </summary>
        public CProgramItem GetNode(string nodeName, string programName)
        {
            CProgNodeData node = this.GetNode(nodeName);
            if (node == null)
            {
                return null;
            }
            for (int i = 0; i < node.ItemList.Count; i++)
            {
                // Item types are matched by their enum name as text, so programName must spell the
                // eMsKey member exactly, case included.
                if (node.ItemList[i].eKeyType.ToString() == programName)
                {
                    return node.ItemList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取该项中第一个类型名为 cellName 的单元
        /// </summary>
        public CProgramCell GetNode(string nodeName, string programName, string cellName)
        {
            CProgramItem item = this.GetNode(nodeName, programName);
            if (item == null)
            {
                return null;
            }
            for (int i = 0; i < item.cCellList.Count; i++)
            {
                if (item.cCellList[i].eKeyType.ToString() == cellName)
                {
                    return item.cCellList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取节点中第 index 个该类型的单元
        /// </summary>
        public CProgramCell GetNode(string nodeName, eMsKey msKey, int index)
        {
            CProgNodeData node = this.GetNode(nodeName);
            // The index counts matching cells across all of the node's items in order, starting at
            // 0.
            return node == null ? null : node.GetNode(msKey, index);
        }

        /// <summary>
        /// 添加节点：同名节点原位替换，否则插到 sPos 之后，sPos 为空或不存在时加到最后
        /// </summary>
        public void AddProgNode(CProgNodeData node, string sPos, string nodeName)
        {
            // Replacement is decided by nodeName, not by node.Name, so the new node can carry a
            // different name.
            int nIndex = this.IndexOf(nodeName);
            if (nIndex >= 0)
            {
                this.cProgramNodes[nIndex] = node;
                return;
            }
            nIndex = this.IndexOf(sPos);
            if (nIndex < 0)
            {
                this.cProgramNodes.Add(node);
            }
            else
            {
                // Example: nodes [A,B,C], sPos "A" and new name "D" give [A,D,B,C].
                this.cProgramNodes.Insert(nIndex + 1, node);
            }
        }

        /// <summary>
        /// 替换名为 nodeName 的节点，没有则不变
        /// </summary>
        public void ModifyProgNode(CProgNodeData node, string nodeName)
        {
            int nIndex = this.IndexOf(nodeName);
            if (nIndex >= 0)
            {
                this.cProgramNodes[nIndex] = node;
            }
        }

        /// <summary>
        /// 根据项重新生成第 index 个节点的指令
        /// </summary>
        public void ConverToCmdByIndex(int index)
        {
            // An out-of-range index is ignored silently.
            if (index < 0 || index >= this.cProgramNodes.Count)
            {
                return;
            }
            CProgNodeData node = this.cProgramNodes[index];
            // Old commands are discarded first, so the node ends with exactly one command per
            // item, in item order; a node with no items ends with none.
            node.Cmds.Clear();
            for (int i = 0; i < node.ItemList.Count; i++)
            {
                node.Cmds.Add(new CCmdData(node.ItemList[i].sItemCmd, node.ItemList[i].eKeyType));
            }
        }

        private int IndexOf(string nodeName)
        {
            // A node whose Name is still the constructor's default "" therefore cannot be found,
            // replaced or used as a position by name.
            if (string.IsNullOrEmpty(nodeName))
            {
                return -1;
            }
            return this.cProgramNodes.FindIndex(node => node.Name == nodeName);
        }
    }
}
