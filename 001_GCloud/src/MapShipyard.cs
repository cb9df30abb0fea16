/*
 * Creates three port objects from a prefab under the main scene, attaches them to islands and
 * pulls them back. BuildingPorts must run first: until then GetCount is zero, and GetPort and
 * GetFirstPort log an error and return null. IslandRecievePushPort takes a port number from 0 to 2
 * and a 1-based island number, parents the port to the given island node at zero local transform,
 * and sets its level from that island's info. RecoveryPortOfNotUse returns a port to the main
 * scene at the world origin. DestroyPorts removes them only after a build.
 */
using UnityEngine;

public class MapShipyard : MonoBehaviour
{
    [SerializeField]
    private GameObject m_PortPrefab = null;														//渔船预设(声呐)

    private GameObject[] Ports;																	//渔船
    private bool hasBuilt = false;																//是否建造了渔船

    /// <summary>
    /// 建造渔船
    /// </summary>
    public void BuildingPorts()																	//建造渔船
    {
        // Three ports, matching the 0 to 2 range the push and recovery methods check.
        Ports = new GameObject[3];																//生成预制体（渔船）
        for (int i = 0; i < 3; i++)																//遍历循环，切换状态
        {
            Ports[i] = Instantiate(m_PortPrefab);												//实例化当前预制体
            Ports[i].name = "gangkou " + i;														//给相应的渔船结点起名
            // Each port receives the map scene model before it is parented to the main scene.
            Ports[i].GetComponent<MapGangkou>().SetModel(MapManager.Instance.map.mapScene);
            Ports[i].transform.SetParent(Global.mainScene);
        }
        hasBuilt = true;																		//当前渔船建造完成
    }

    public void DestroyPorts()																	//销毁渔船
    {
        // hasBuilt guards the loop, since Ports is null before the first build.
        if (hasBuilt)
        {
            // Walks from the last port down to the first, using i - 1 as the index.
            for (int i = Ports.Length; i > 0; i--)												//遍历循环销毁渔船
            {
                Destroy(Ports[i - 1].gameObject);												//销毁相应的渔船
            }
        }
        hasBuilt = false;																		//当前渔船是否建造
    }

    public int GetCount()                                                                       //获取渔船数量
    {
        // Null before the first build gives 0.
        return Ports == null ? 0 : Ports.Length;
    }

    private Transform GetPort(int portNo)                                                       //获取渔船数据
    {
        if (GetCount() == 0)																	//获取渔船数量
        {
            Debug.LogError("渔船还没有初始化");												    //输出消息--渔船还没有初始化
            return null;																		//返回空值
        }
        return Ports[portNo].transform;															//返回渔船位置
    }

    /// <summary>
    /// 获取第一个渔船（测试时确保有渔船，用于测试脚本）
    /// </summary>
    public Transform GetFirstPort()                                                             //获取第一个渔船（测试时确保有渔船，用于测试脚本）
    {
        if (GetCount() == 0)																	//获取渔船数量
        {
            Debug.LogError("渔船还没有初始化");												    //输出消息--渔船还没有初始化
            return null;																		//返回空值
        }
        return Ports[0].transform;																//返回渔船
    }

    /// <summary>
    /// 岛屿接受渔船
    /// </summary>
    public void IslandRecievePushPort(int portNo, Transform parent, int islandNo)               //岛屿接受渔船
    {
        if (portNo < 0 || portNo > 2)															//渔船编号不对
        {
            Debug.LogError("渔船编号不对:" + portNo);											//输出消息--渔船编号不对
            return;																				//返回
        }
        Transform gangkouNode = GetPort(portNo);
        // Returns early when there is no parent or the port already sits at that parent's origin,
        // so repeated calls skip the reparent and level update.
        if (parent == null || (gangkouNode.parent == parent && gangkouNode.localPosition == Vector3.zero))
        {
            return;
        }
        // Validates the model data before IslandInfos[islandNo - 1] is read below.
        if (TrackDebug(islandNo) == true)
        {
            return;
        }

        // worldPositionStays false keeps the local values set next relative to the island.
        gangkouNode.transform.SetParent(parent, false);											//渔船挂接对应的岛屿
        gangkouNode.transform.localPosition = Vector3.zero;										//设置当前渔船的挂接位置
        gangkouNode.transform.localScale = Vector3.one;											//设置当前渔船的缩放大小
        gangkouNode.transform.localEulerAngles = Vector3.zero;                                  //设置当前渔船的自身角度
        // islandNo is 1-based: island 3 reads IslandInfos[2].
        gangkouNode.GetComponent<MapGangkou>().SetLevel(MapManager.Instance.mapModel.IslandInfos[islandNo - 1].CurrentlLevel);
    }

    /// <summary>
    /// 测试用
    /// </summary>
    private bool TrackDebug(int islandNo)
    {
        // Returns true to stop the caller at the first failed check; each check relies on the one
        // before it being passed.
        if (MapManager.Instance.mapModel == null)
        {
            Debug.LogError("[MapShipyard] error: MapManager.Instance.mapModel == null");
            return true;
        }
        if (MapManager.Instance.mapModel.IslandInfos == null)
        {
            Debug.LogError("[MapShipyard] error: MapManager.Instance.mapModel.IslandInfos == null");
            return true;
        }
        if (MapManager.Instance.mapModel.IslandInfos.Length == 0)
        {
            Debug.LogError("[MapShipyard] error: MapManager.Instance.mapModel.IslandInfos.Length == 0");
            return true;
        }
        if (MapManager.Instance.mapModel.IslandInfos[islandNo - 1] == null)
        {
            Debug.LogError("[MapShipyard] error: MapManager.Instance.mapModel.IslandInfos[islandNo - 1] == null");
            return true;
        }
        return false;
    }

    /// <summary>
    /// 不像飞船 飞船每过海 都会呼叫 岛屿传飞船过去
    /// </summary>
    public void RecoveryPortOfNotUse(int portNo)												//回收渔船
    {
        if (portNo < 0 || portNo > 2)															//编号不正确
        {
            Debug.LogError("渔船编号不对:" + portNo);											//输出消息--渔船编号不对
            return;																				//返回
        }
        Transform gangkoutNode = GetPort(portNo);
        // Moves the port back under Global.mainScene.
        if (gangkoutNode.parent != null)
            gangkoutNode.SetParent(Global.mainScene);

        //重置 防止 隐藏问题
        if (gangkoutNode.position != Vector3.zero)
            gangkoutNode.position = Vector3.zero;
    }
}
