/*
 * Keeps a program as a list of named groups, each holding named program nodes, and answers
 * lookups, inserts, edits and deletes on them, mostly by passing the call on to the group list or
 * to the first group whose name matches. A node carries its content in two forms, a command list
 * (Cmds) and an item list (ItemList): ConvertToItem builds items from commands through the
 * fpConvertToItem callback, and CorvertToCmd rebuilds commands from items. Where a new node lands
 * is driven by the shared CPubData.cInsertLocName, which SetInsertNode validates and AddNode reads
 * to choose a group and a predecessor node. GetParams walks nodes backward from a given node or
 * group to collect the latest PCS, probe, probe-port and move-mode settings in force at that
 * point.
 */
using System;
using System.Collections.Generic;
using Inspect_Model;
using CodeData;


namespace Inspect_BLL
{
    /// <summary>
    /// 程序操作类
    /// </summary>
    public class CProgram
    {

        #region 变量

        /// <summary>
        /// 程序转换
        /// </summary>
        public Deg_ConvertToItem fpConvertToItem;

        /// <summary>
        /// 增加程序组
        /// </summary>
        public Del_AddGroup fpAddGroup;

        /// <summary>
        /// 设置程序显示
        /// </summary>
        public Del_SetGroupDisplay fpSetGroupDisplay;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CProgram()
        {
            // The group list is created here so that the members which index cProGroupList without
            // a null check work on a new instance; the public setter can still replace it later.
            this.cProGroupList = new CProGroupList();
        }
        #endregion

        #region 属性

        /// <summary>
        /// 程序组列表
        /// </summary>
        public CProGroupList cProGroupList { get; set; }
        #endregion

        #region 函数

        /// <summary>
        /// 节点指令信息 转换得到item
        /// </summary>
        public void ConvertToItem(ref CProgNodeData cNodeData)
        {

            if (cNodeData.Cmds.Count < 0)
            {
                return;
            }
            // Existing items are dropped first, so the item list is rebuilt from scratch from the
            // current commands rather than merged with older items.
            cNodeData.ItemList.Clear();

            for (int i = 0; i < cNodeData.Cmds.Count; i++)
            {
                // Each command's key and text are copied into a fresh item, which the
                // fpConvertToItem callback then completes through ref; the callback must be
                // assigned before any conversion runs.
                CProgramItem cItem = new CProgramItem();
                cItem.eKeyType = cNodeData.Cmds[i].sKey;
                cItem.sItemCmd = cNodeData.Cmds[i].sCmd;

                // Only items the callback accepts are kept. For example, three commands where the
                // callback rejects the second give an item list of two, so a position in Cmds and
                // the same position in ItemList can then refer to different commands.
                if (this.fpConvertToItem(ref cItem))
                {
                    cNodeData.ItemList.Add(cItem);
                }

            }

        }

        /// <summary>
        /// 根据组名和序号 转换成相应的cmd
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="index">序号</param>
        public void ConverToCmdByIndex(string gName, int index)
        {
            if (gName == ""|| gName == null)
            {
                return;
            }

            // Only the first group with a matching name receives the call, and the method returns
            // right after it; a name matching no group does nothing and reports nothing.
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                if (cProGroupList[i].gName == gName)
                {
                    cProGroupList[i].ConverToCmdByIndex(index);
                    return;
                }
            }


        }


        /// <summary>
        /// 转换成程序指令
        /// </summary>
        /// <param name="cNodeData">节点数据</param>
        public void CorvertToCmd(ref CProgNodeData cNodeData)
        {

            if (cNodeData.ItemList.Count < 0)
            {
                return;
            }
            //先清空指令
            cNodeData.Cmds.Clear();

            // Commands are rebuilt from items in order, carrying over only the key and the command
            // text; unlike ConvertToItem no callback is involved, so every item yields exactly one
            // command.
            for (int i = 0; i < cNodeData.ItemList.Count; i++)
            {
                
                CCmdData cCmdData = new CCmdData();
                cCmdData.sKey = cNodeData.ItemList[i].eKeyType;
                cCmdData.sCmd = cNodeData.ItemList[i].sItemCmd;
                cNodeData.Cmds.Add(cCmdData);
            }
        }
        /// <summary>
        /// 设置插入节点，为了插入节点，即使项不是最后一行也不会
        /// </summary>
        public bool SetInsertNode(string Def = "")
        {
            // A non-empty Def replaces the insert location only when it names an existing group or
            // node; otherwise the previously stored location is kept and checked below.
            if (Def != null && Def != "")
            {
                if (this.IsExistNodeName(Def))
                {
                    //插入节点
                    CPubData.cInsertLocName = Def;
                }       
            }

            // When the location is still empty or names nothing that exists, it falls back to the
            // name of the last group. False is returned even after that fallback, so the caller
            // can tell the requested location was not used; with no groups at all the stored
            // location is left as it was.
            if (string.IsNullOrEmpty(CPubData.cInsertLocName) || !this.IsExistNodeName(CPubData.cInsertLocName))
            {
                if (cProGroupList.Count > 0)
                {
                    CPubData.cInsertLocName = this.cProGroupList[cProGroupList.Count-1].gName;
                }
                return false;
            }

            // True means the stored location names an existing group or node.
            return true;
        }

        /// <summary>
        /// 根据插入的名字得到组的名字，方便添加节点
        /// </summary>
        /// <param name="Def">默认名</param>
        /// <returns></returns>
        public string GetGroupNameByInsName(string Def = "")
        {
            string sInsName = CPubData.cInsertLocName;//插入位置的名字
            string sName = "";//返回的组名
            // With no stored insert location an empty string is returned at once, and Def is not
            // used.
            if (sInsName == null || sInsName == "")
            {
                return sName;
            }

            // A location that is itself a group name is returned as the group.
            if (GetGroup(sInsName) != null)//插入节点的名字为组名字
            {
                sName = sInsName;
            }
            else//插入节点的名字为节点的名字
            {
                // Otherwise the location is taken as a node name and its group is looked up
                // through GetGroupByFirstNode; Def serves only as the fallback when that lookup
                // gives null.
                string sFirstNodeGroup = GetGroupByFirstNode(sInsName);
                if (sFirstNodeGroup != null)
                {
                    sName = sFirstNodeGroup;
                }
                else if (Def != null && Def != "")
                {
                    sName = Def;
                }
            }
            // The result can be an empty string when neither lookup succeeds and Def is empty;
            // AddNode treats that as "no group resolved".
            return sName;
        }


        /// <summary>
        /// 获取组程序
        /// </summary>
        /// <param name="gName">组名</param>
        /// <returns>组程序</returns>
        public CProGroupBase GetGroup(string gName)
        {
            if (cProGroupList == null)
            {
                return null;
            }
            return cProGroupList.GetGroup(gName);
        }
        /// <summary>
        /// 根据第一个节点获取组名称
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public string GetGroupByFirstNode(string nodeName)
        {
            if (nodeName == null || nodeName == "" || this.cProGroupList == null)
            {
                return null;
            }
            return cProGroupList.GetGroupByFirstNode(nodeName);

        }
        /// <summary>
        /// 根据节点名字获取节点信息
        /// </summary>
        /// <param name="nodeName">节点名</param>
        /// <returns></returns>
        public CProgNodeData GetNode( string nodeName )
        {
            if (nodeName == null || nodeName == "")
            {
                return null;
            }

            CProgNodeData cProg = null;
            // Groups are searched in list order, and the first group holding a node of that name
            // wins, so if two groups share a node name only the earlier one's node is reachable
            // here.
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                cProg = cProGroupList[i].GetNode(nodeName);
                if (cProg!=null)
                {
                    return cProg;
                }
            }
            return null;
        }
        /// <summary>
        /// 获取节点信息
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="nodeName">节点名</param>
        /// <returns>节点信息</returns>
        public CProgNodeData GetNode(string gName, string nodeName)
        {
            if ( this.cProGroupList == null)
            {
                return null;
            }

            // Returns null without a group list; otherwise the group list resolves both names.
            return cProGroupList.GetNode(gName, nodeName);
        }
        /// <summary>
        /// 获取节点信息
        /// </summary>
        /// <param name="gNameIndex">组序号</param>
        /// <param name="nodeNameIndex">节点序号</param>
        /// <returns>节点信息</returns>
        public CProgNodeData GetNode(int gNameIndex, int nodeNameIndex)
        {
            if (this.cProGroupList == null)
            {
                return null;
            }

            return cProGroupList.GetNode(gNameIndex, nodeNameIndex);
        }
        /// <summary>
        /// 获取节点序号
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="nodeName">节点名</param>
        /// <returns>节点序号</returns>
        public int GetNodeIndex(string gName,string nodeName)
        {
            if (this.cProGroupList == null)
            {
                return -1;
            }
            // Gives -1 without a group list; otherwise returns whatever index the group list
            // reports.
            return cProGroupList.GetNodeIndex(gName,nodeName);
        }
        /// <summary>
        /// 获取节点类型
        /// </summary>
        /// <param name="nodeName">节点名</param>
        /// <param name="cProg">节点数据</param>
        /// <returns>节点类型</returns>
        public enumProgNodeType GetNodeTypeByNodeName(string nodeName, ref CProgNodeData cProg)
        {
            if (nodeName == null || nodeName == "")
            {
                cProg = null;
                return enumProgNodeType.自动编程不可用;
            }

            // Each group is checked first against its own name, which yields the group-info type,
            // then searched for a node of that name. On a group-name match cProg is not assigned,
            // so it holds the caller's value or the null left by earlier groups' lookups.
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                if (cProGroupList[i].gName == nodeName)
                {
                    return enumProgNodeType.组信息;
                }
                cProg = cProGroupList[i].GetNode(nodeName);
                if (cProg != null)
                {
                    return cProg.eNodeType;
                }
            }
            // An unknown name yields the same 自动编程不可用 value as empty input; cProg then holds null
            // from the last lookup, or the caller's value when there are no groups.
            return enumProgNodeType.自动编程不可用;
        }
        /// <summary>
        /// 判断节点是否存在
        /// </summary>
        /// <param name="nodeName">节点名</param>
        /// <returns></returns>
        public bool IsExistNodeName(string nodeName)
        {
            if (nodeName == null || nodeName == "")
            {
                return false;
            }

            // A name counts as existing when it is either a group name or a node name in any
            // group; SetInsertNode relies on both kinds being valid insert locations.
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                if (cProGroupList[i].gName == nodeName)
                {
                    return true;
                }
                if (cProGroupList[i].GetNode(nodeName)!=null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 获取模式类型
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="programName">模式类型名</param>
        /// <returns></returns>
        public CProgramItem GetNode(string gName , string nodeName , string programName)
        {
            if (gName == null || gName == "" || nodeName == null || nodeName == "" || programName == null || programName == "")
            {
                return null;
            }
            // Only the first group whose name matches is searched; if that group lacks the node,
            // null is returned even if a later group with the same name has it.
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                if (cProGroupList[i].gName == gName)
                {
                    return cProGroupList[i].GetNode(nodeName, programName);
                }
            }
            return null;
        }
        /// <summary>
        /// 获取命令
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="programName">模式类型名</param>
        /// <param name="cellName">命令名</param>
        /// <returns></returns>
        public CProgramCell GetNode(string gName, string nodeName, string programName,string cellName)
        {
            if (gName == null || gName == "" || nodeName == null || nodeName == "" || programName == null || programName == "" || cellName == null || cellName == "")
            {
                return null;
            }
            // As in the three-name overload, only the first group with a matching name is asked,
            // and the search ends there.
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                if (cProGroupList[i].gName == gName)
                {
                    return cProGroupList[i].GetNode(nodeName, programName,cellName);
                }
            }
            return null;
        }
        /// <summary>
        /// 获取命令
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="msKey">模式类型</param>
        /// <param name="index">模式序号</param>
        /// <returns></returns>
        public CProgramCell GetNode(string gName, string nodeName, eMsKey msKey, int index)
        {
            // Unlike the name-based overloads, the key is not validated here; only empty names and
            // a negative index are rejected.
            if (string.IsNullOrEmpty(gName) || string.IsNullOrEmpty(nodeName) || index< 0)
            {
                return null;
            }
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                if (cProGroupList[i].gName == gName)
                {
                    return cProGroupList[i].GetNode(nodeName, msKey,index);
                }
            }
            return null;
        }
        /// <summary>
        /// 获取组序号
        /// </summary>
        /// <param name="gName">组名</param>
        /// <returns>组序号</returns>
        public int GetGroupNodeIndex(string gName)
        {
            if (cProGroupList == null)
            {
                return -1;
            }
            // Gives -1 without a group list; otherwise returns the group list's own index result.
            return cProGroupList.GetGroupNodeIndex(gName);
        }

        /// <summary>
        /// Returns a status code rather than throwing: -1 without a group list, -2 for an index
        /// outside 0 to Count-1, and 0 on success. sGroupName is cleared first, so it is empty on
        /// every failure; for example, with three groups index 3 gives -2 and an empty name.
        /// </summary>
        public int GetGroupNameByIndex(int nIndex,ref string sGroupName)
        {
            sGroupName = "";
            if (cProGroupList == null)
            {
                return -1;
            }
            if (nIndex < 0 || nIndex >= cProGroupList.Count)
            {
                return -2;
            }
            sGroupName = cProGroupList[nIndex].gName;
            return 0;
        }

        /// <summary>
        /// 插入建立好的节点
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="cProgNode">节点数据</param>
        /// <param name="Index">插入位置</param>
        /// <returns></returns>
        public bool InsertHasCreateNode(string gName, CProgNodeData cProgNode, int Index = -1)
        {
            if (cProGroupList == null)
            {
                return false;
            }
            // The default Index of -1 is passed through unchanged; its meaning is decided by
            // CProGroupList.InsertHasCreateNode.
            return cProGroupList.InsertHasCreateNode(gName, cProgNode, Index);
        }
        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="cProgNodeData">节点数据</param>
        /// <param name="nodeName">节点名</param>
        /// <returns>0成功-1失败</returns>
        public int AddNode(CProgNodeData cProgNodeData, string nodeName)
        {
            if (cProgNodeData == null || nodeName == null || nodeName == "")
            {
                return -1;
            }

            //更新组节点
            string gName = cProGroupList.GetGroupByFirstNode(nodeName);
            // If the node name resolves to a group through GetGroupByFirstNode, the node is tagged
            // with that group and handed to the group's ModifyProgNode instead of being added, and
            // no item conversion is done on this path.
            if (gName != null && gName.Length > 0)
            {
                cProgNodeData.sGroupName = gName;
                CProGroupBase group = cProGroupList.Find(gName);//找到组
                if (group == null)
                {
                    return -1;
                }
                group.ModifyProgNode(cProgNodeData, nodeName);
                return 0;
            }

            
            // The insert location is read before GetGroupNameByInsName, which resolves it to a
            // group. sInsName is later passed as the node to insert after.
            string sInsName = CPubData.cInsertLocName;//默认插入到新生成好的组后面
            gName = this.GetGroupNameByInsName();
            // Items are built from the node's commands before it is placed, so the stored node
            // holds both forms; fpConvertToItem must be assigned by now.
            this.ConvertToItem(ref  cProgNodeData);//把指令转成项
            if (gName == null || gName == "")
            {
                if (cProGroupList.Count == 0)//是否为空
                {
                    // With no groups yet, a new group is requested through fpAddGroup; the node
                    // is then added to that group below.
                    this.fpAddGroup("", true, true);
                }
                // The count is checked again because fpAddGroup may or may not have created a
                // group; if the list is still empty, no group receives the node and the method
                // goes on to return 0.
                if (cProGroupList.Count > 0)
                {
                    // With no group resolved from the insert location, the node is appended after
                    // sInsName in the last group.
                    gName = cProGroupList[cProGroupList.Count-1].gName;
                    cProGroupList[cProGroupList.Count-1].AddProgNode(cProgNodeData, sInsName, nodeName);
                }
            }
            else
            {
                CProGroupBase group = this.GetGroup(gName);//找到组，添加
                if (group == null)
                {
                    return -1;
                }
                // When the insert location is the group itself rather than a node inside it, an
                // empty predecessor is passed instead of the group name; how AddProgNode places
                // the node in that case is decided there.
                if (gName == sInsName)
                {
                    group.AddProgNode(cProgNodeData, "", nodeName);
                }
                else
                {
                    group.AddProgNode(cProgNodeData, sInsName, nodeName);
                }
                
            }
            // The node records its owning group only on paths that reach this line; the early -1
            // returns leave sGroupName unchanged.
            cProgNodeData.sGroupName = gName;
            return 0;
        }

        /// <summary>
        /// 添加节点
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="cProgNodeData">节点数据</param>
        /// <param name="nodeName">节点名</param>
        /// <returns>0成功-1失败</returns>
        public int AddNode(string gName, CProgNodeData cProgNodeData, string nodeName)
        {
            if (cProgNodeData == null || nodeName == null || nodeName == "" || gName == null || gName == "" )
            {
                return -1;
            }

            // Items are rebuilt before the group is looked up, so the node's ItemList is already
            // replaced even when the group is missing and -1 is returned.
            this.ConvertToItem(ref  cProgNodeData);//把指令转成项
            CProGroupBase group = this.GetGroup(gName);
            if (group == null)
            {
                return -1;
            }
            // An empty predecessor is always passed, so this overload ignores the shared insert
            // location and leaves placement to AddProgNode.
            group.AddProgNode(cProgNodeData, "", nodeName);
            cProgNodeData.sGroupName = gName;
            return 0;
        }
        /// <summary>
        /// 修改节点
        /// </summary>
        /// <param name="cProgNodeData">节点数据</param>
        /// <param name="gName">组名</param>
        /// <param name="nodeName">节点名</param>
        /// <returns>成功-节点数据 失败-null</returns>
        public CProgNodeData ModifyNode(CProgNodeData cProgNodeData, string gName, string nodeName)
        {
            if (cProgNodeData == null || nodeName == null || nodeName == "")
            {
                return null;
            }
            // Conversion runs before the group name is checked, so the node's items are rebuilt
            // even when null is returned for an empty group name or an unknown group.
            this.ConvertToItem(ref cProgNodeData);//把指令转成项

            if (gName == null || gName == "")
            {
                return null;
            }
            // Only the first group with a matching name is modified, and the same node object is
            // returned after it is tagged with that group.
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                if (cProGroupList[i].gName == gName)
                {
                    cProGroupList[i].ModifyProgNode(cProgNodeData, nodeName);
                    cProgNodeData.sGroupName = gName;
                    return cProgNodeData;
                }
            }
            return null;
        }
        /// <summary>
        /// 删除组
        /// </summary>
        /// <param name="gName">组名</param>
        /// <returns>成功true , 失败false</returns>
        public bool DeleteGroup(string gName)
        {
            if (gName == null || gName == "" || this.cProGroupList.Count < 0)
            {
                return false;
            }
            // The name is looked up here before calling the list's DeleteGroup, so the result
            // reports whether such a group existed.
            for (int i = 0; i < this.cProGroupList.Count; i++)
            {
                if (this.cProGroupList[i].gName == gName)
                {
                    cProGroupList.DeleteGroup(gName);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="gName">组名</param>
        /// <param name="nodeName">节点名</param>
        /// <returns>成功true , 失败false</returns>
        public bool DeleteNode(string gName, string nodeName)
        {
            if (this.cProGroupList == null)
            {
                return false;
            }
            return cProGroupList.DeleteNode(gName, nodeName);
        }
        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="nodeName">节点名</param>
        /// <returns>成功true , 失败false</returns>
        public bool DeleteNode( string nodeName)
        {
            if (this.cProGroupList == null)
            {
                return false;
            }
            return cProGroupList.DeleteNode(nodeName);
        }

        /// <summary>
        /// 得到程序参数
        /// </summary>
        /// <param name="sNodeName">节点名字</param>
        /// <param name="cProgParams">程序参数</param>
        /// <returns>返回错误信息，为""的时候表示正确</returns>
        public string GetParams(string sNodeName, ref CProgParams cProgParams)
        {
            // Errors are reported as text rather than exceptions; an empty string is the success
            // value.
            if (this.cProGroupList == null || sNodeName == null)
            {
                return "数据错误!";
            }
            // A null cProgParams is replaced with a new instance that the caller receives through
            // ref. Fields found below are written into it, and any not found keep their previous
            // values.
            if (cProgParams == null)
            {
                cProgParams = new CProgParams();
            }
            // One flag per parameter records that it has been found, so only the nearest earlier
            // setting of each type is taken and later matches of the same type are ignored.
            bool bProbeNameFinish = false;
            bool bProbePntNameFinish = false;
            bool bPCSNameFinish = false;
            bool bMoveModeFinish = false;

            CProgNodeData cData = null;
            List<CProgNodeData> groupNodes = null;
            bool bFind = false;

            int nIndexTo = -1;
            // Finds a group named sNodeName. The loop runs backward without a break, so with
            // duplicate group names the lowest index ends up in nIndexTo; a match also sets bFind,
            // so the scan starts at that group's last node.
            for (int i = cProGroupList.Count - 1; i >= 0; i--)
            {
                if (sNodeName == this.cProGroupList[i].gName)
                {
                    nIndexTo = i;
                    bFind = true;
                }
            }
            // When sNodeName is not a group name, the scan starts at the last group, and nodes are
            // skipped until the node of that name is met.
            if (nIndexTo < 0)
            {
                nIndexTo = cProGroupList.Count - 1;
            }

            // Example: groups A with nodes a1, a2 and B with nodes b1, b2, and sNodeName b1.
            // nIndexTo becomes 1, b2 is skipped, then b1, a2 and a1 are examined in that order, so
            // a setting in a2 is used only when b1 does not supply it.
            for (int j = nIndexTo; j >= 0; j--)
            {
                groupNodes = this.cProGroupList[j].cProgramNodes;
                //这里面需要倒序找到的是最新的软件参数
                for (int i = groupNodes.Count - 1; i >= 0; i--)
                {
                    if (groupNodes[i].Name == sNodeName)
                    {
                        bFind = true;
                    }
                    if (!bFind)
                    {
                        continue;
                    }

                    cData = groupNodes[i];
                    // Nodes whose items have not been built are converted from their commands
                    // first; since cData refers to the node held in the group, this also fills
                    // that stored node's item list.
                    if (cData.ItemList.Count <= 0)
                    {
                        this.ConvertToItem(ref cData);
                    }
                    if (cData.eNodeType == enumProgNodeType.检测循环始 && !bPCSNameFinish)
                    {
                        string sPCSName = this.GetProSingleParam(cData);
                        if (!string.IsNullOrEmpty(sPCSName))
                        {
                            cProgParams.sPCSName = sPCSName;
                            bPCSNameFinish = true;
                        }
                    }
                    else if (cData.eNodeType == enumProgNodeType.侧头选择 && !bProbeNameFinish)
                    {
                        string sProbeName = this.GetProSingleParam(cData);
                        if (!string.IsNullOrEmpty(sProbeName))
                        {
                            cProgParams.sProbeName = sProbeName;
                            bProbeNameFinish = true;
                        }
                    }
                    else if (cData.eNodeType == enumProgNodeType.探针开关 && !bProbePntNameFinish)
                    {
                        string sPortName = this.GetProSingleParam(cData);
                        if (!string.IsNullOrEmpty(sPortName))
                        {
                            cProgParams.sProbePntName = sPortName;
                            bProbePntNameFinish = true;
                        }
                    }
                    else if (cData.eNodeType == enumProgNodeType.移动方式设置 && !bMoveModeFinish)
                    {
                        string sMoveMode = this.GetProSingleParam(cData);
                        if (!string.IsNullOrEmpty(sMoveMode))
                        {
                            // Only the values 1 and 2 are cast to enumMoveMode; any other number
                            // leaves the move mode unfound, so the search keeps going further
                            // back.
                            int nMoveMode = CPubData.ToInt(sMoveMode);
                            //型值移动/安全点移动
                            if (nMoveMode >= 1 && nMoveMode <= 2)
                            {
                                cProgParams.eMoveMode = (enumMoveMode)nMoveMode;
                                bMoveModeFinish = true;
                            }
                        }
                    }

                    // The search stops as soon as all four parameters are found.
                    if (bPCSNameFinish && bProbeNameFinish && bProbePntNameFinish && bMoveModeFinish)
                    {
                        return "";
                    }
                }
            }
            // Reaching the first node with any parameter still missing returns this error text,
            // though cProgParams keeps the parameters that were found.
            return "缺少程序参数!";
        }

        /// <summary>
        /// 得到程序单参数
        /// </summary>
        /// <param name="cProg">一条程序</param>
        /// <returns>单程序参数</returns>
        public string GetProSingleParam(CProgNodeData cProg)
        {
            string sRet = "";
            if (cProg == null)
            {
                return sRet;
            }
            CProgramCell cPro = null;
            // Each supported node type reads the first cell (index 0) stored under one key; any
            // other node type, or a missing cell, gives an empty string.
            switch (cProg.eNodeType)
            {
                case enumProgNodeType.检测循环始:
                    // The cycle-start node prefers the 第几种工件 cell and falls back to the 工件坐标系 cell
                    // only when the first is absent.
                    cPro = cProg.GetNode(eMsKey.第几种工件, 0);
                    if (cPro == null)
                    {
                        cPro = cProg.GetNode(eMsKey.工件坐标系, 0);
                    }
                    if (cPro != null)
                    {
                        sRet = CPubData.RemoveMarks(cPro.sData);
                    }
                    break;
                case enumProgNodeType.侧头选择:
                    cPro = cProg.GetNode(eMsKey.探针选择, 0);
                    if (cPro != null)
                    {
                        sRet = CPubData.RemoveMarks(cPro.sData);
                    }
                    break;
                case enumProgNodeType.探针开关:
                    cPro = cProg.GetNode(eMsKey.探针口选择, 0);
                    if (cPro != null)
                    {
                        sRet = CPubData.RemoveMarks(cPro.sData);
                    }
                    break;
                case enumProgNodeType.移动方式设置:
                    cPro = cProg.GetNode(eMsKey.安全运行, 0);
                    if (cPro != null)
                    {
                        sRet = CPubData.RemoveMarks(cPro.sData);
                    }
                    break;
            }
            return sRet;
        }

        /// <summary>
        /// 跳转的名字是否正确
        /// </summary>
        /// <param name="name">名字</param>
        /// <param name="sinfo">信息</param>
        /// <returns>正确true，不正确false</returns>
        public bool EleNameIsOk(string name, string OldName, ref string sinfo)
        {
            // The name is trimmed before the checks, so a whitespace-only name counts as empty;
            // the trimmed value is not handed back, since name is not passed by ref.
            name = name.Trim();
            if (name.Length <= 0)
            {
                sinfo = "名字不能为空!";
                return false;
            }

            // Keeping the old name passes without a scan. The comparison uses the trimmed name, so
            // " a " with OldName "a" is also treated as unchanged.
            if (name != OldName)
            {
                // Only node names in every group are checked for clashes, not group names, and the
                // comparison is case-sensitive.
                for (int i = 0; i < this.cProGroupList.Count; i++)
                {
                    List<CProgNodeData> nodeList = this.cProGroupList[i].cProgramNodes;
                    for (int j = 0; j < nodeList.Count; j++)
                    {
                        if (name == nodeList[j].Name)
                        {
                            sinfo = "名字不能重复!";
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 80类型的命令数量，不包含初始化
        /// </summary>
        /// <returns></returns>
        public int GetProgNum()
        {
            // Sums the node counts of all groups, skipping null group entries; the groups
            // themselves add nothing, so two groups with 3 and 4 nodes give 7.
            if (null == cProGroupList || cProGroupList.Count <= 0)
            {
                return 0;
            }
            int num = 0;
            for (int i = 0; i < cProGroupList.Count; i++)
            {
                CProGroupBase cGroup = this.cProGroupList[i];
                if (cGroup != null)
                {
                    num += cGroup.cProgramNodes.Count;
                }
            }
            return num;
        }

        #endregion

    }
}
