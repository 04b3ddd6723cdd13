using System;
using System.Collections.Generic;
using CodeData;

namespace Inspect_Model
{
    /// <summary>
    /// 程序节点类型
    /// </summary>
    public enum enumProgNodeType
    {
        自动编程不可用,
        组信息,
        检测循环始,
        侧头选择,
        探针开关,
        移动方式设置,
        ClearResult,
        Pcs,
        Element
    }

    /// <summary>
    /// 移动方式
    /// </summary>
    public enum enumMoveMode
    {
        型值移动 = 1,
        安全点移动 = 2
    }

    /// <summary>
    /// 元素打开方式
    /// </summary>
    public enum enumElementOpenMode
    {
    }

    /// <summary>
    /// 程序项中的一个单元
    /// </summary>
    public class CProgramCell
    {
        /// <summary>
        /// 单元类型
        /// </summary>
        public eMsKey eKeyType { get; set; }

        /// <summary>
        /// 单元数据
        /// </summary>
        public string sData { get; set; }
    }

    /// <summary>
    /// 程序项，由一条指令转换而来
    /// </summary>
    public class CProgramItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CProgramItem()
        {
            this.cCellList = new List<CProgramCell>();
        }

        /// <summary>
        /// 项类型
        /// </summary>
        public eMsKey eKeyType { get; set; }

        /// <summary>
        /// 项指令
        /// </summary>
        public string sItemCmd { get; set; }

        /// <summary>
        /// 单元列表
        /// </summary>
        public List<CProgramCell> cCellList { get; set; }
    }

    /// <summary>
    /// 程序节点（一步）
    /// </summary>
    public class CProgNodeData
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CProgNodeData()
        {
            this.Name = "";
            this.sGroupName = "";
            this.Cmds = new List<CCmdData>();
            this.ItemList = new List<CProgramItem>();
        }

        /// <summary>
        /// 节点名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 组名
        /// </summary>
        public string sGroupName { get; set; }

        /// <summary>
        /// 节点类型
        /// </summary>
        public enumProgNodeType eNodeType { get; set; }

        /// <summary>
        /// 指令列表
        /// </summary>
        public List<CCmdData> Cmds { get; set; }

        /// <summary>
        /// 项列表
        /// </summary>
        public List<CProgramItem> ItemList { get; set; }

        /// <summary>
        /// 节点对应的元素
        /// </summary>
        public CElement cEle { get; set; }

        /// <summary>
        /// 按项的顺序取第 index 个该类型的单元，没有返回 null
        /// </summary>
        public CProgramCell GetNode(eMsKey msKey, int index)
        {
            int nFound = 0;
            for (int i = 0; i < this.ItemList.Count; i++)
            {
                List<CProgramCell> cells = this.ItemList[i].cCellList;
                for (int j = 0; j < cells.Count; j++)
                {
                    if (cells[j].eKeyType == msKey)
                    {
                        if (nFound == index)
                        {
                            return cells[j];
                        }
                        nFound++;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 程序参数
    /// </summary>
    public class CProgParams
    {
        /// <summary>
        /// 工件坐标系名
        /// </summary>
        public string sPCSName { get; set; }

        /// <summary>
        /// 测头名
        /// </summary>
        public string sProbeName { get; set; }

        /// <summary>
        /// 探针名
        /// </summary>
        public string sProbePntName { get; set; }

        /// <summary>
        /// 移动方式
        /// </summary>
        public enumMoveMode eMoveMode { get; set; }
    }
}
