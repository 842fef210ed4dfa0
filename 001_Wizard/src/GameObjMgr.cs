/*
 * Creates the UI container objects under the game manager's object and instantiates prefabs or
 * objects as children of these or other UI roots. It relies on GameMgr.GetIns for the prefab
 * manager and host object, so GameMgr must be created first. The UI container and sub-UI container
 * are each built once, on the first CreateUIContainer call. Adding a child mostly goes through
 * NGUITools.AddChild, which instantiates the given object under the chosen parent. Only objects
 * added via AddUIContainerChildPrefab are recorded, and DisposeUIGameObj destroys them together
 * with their renderer materials. The camera container variants instead call Instantiate and then
 * set the parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using mixpanel;

//ゲーム用GameObjc配置用のマネージャ
public class GameObjMgr
{
	private GameObject m_GameObj;
	private GameObject m_UIContainer;
	private Camera m_UIContainerCamera;
	private GameObject m_SubUIContainer;
	private Camera m_SubUICam;
	private GameObject m_CameraContainer;
    /// <summary>
    /// Filled only by the AddUIContainerChildPrefab overloads; other add methods leave their
    /// objects untracked.
    /// </summary>
    private IList<GameObject> m_AddedUIGameObj = new List<GameObject>();

    public GameObjMgr(GameObject GameObj)
	{
		m_GameObj = GameObj;
	}
    
	public void CreateUIContainer()
	{
		
		// The null checks make repeat calls reuse the existing containers.
		if (m_UIContainer == null)
        {
            // The prefab is loaded into the prefab manager before an instance is created from the
            // same path.
            GameMgr.GetIns().GetPrefabMgr().Load("Prefab/Container/_UIContainer");
            m_UIContainer = GameMgr.GetIns().GetPrefabMgr().CreateIns("Prefab/Container/_UIContainer");
            m_UIContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
        }
        if (m_SubUIContainer == null)
        {
            GameMgr.GetIns().GetPrefabMgr().Load("Prefab/Container/_SubUIContainer");
            m_SubUIContainer = GameMgr.GetIns().GetPrefabMgr().CreateIns("Prefab/Container/_SubUIContainer");
            m_SubUIContainer.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;
            // Expects a child named Camera on the sub container; if it is missing, Find returns
            // null and GetComponent throws.
            m_SubUICam = m_SubUIContainer.transform.Find("Camera").GetComponent<Camera>();
        }
	}

    public void DisposeUIGameObj()
    {
        for (int i = 0; i < m_AddedUIGameObj.Count; i++)
        {
            // Entries already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (m_AddedUIGameObj[i] != null)
            {
                if (m_AddedUIGameObj[i].GetComponent<Renderer>() != null)
                {
                    // Reading Renderer.material yields a per-object material instance, which is
                    // destroyed here as well as the object.
                    UnityEngine.Object.Destroy(m_AddedUIGameObj[i].GetComponent<Renderer>().material);
                }
                UnityEngine.Object.Destroy(m_AddedUIGameObj[i]);
            }
        }
        // Clearing drops the references so a later call does not visit destroyed objects again.
        m_AddedUIGameObj.Clear();
    }

    // バトルのUIコンテナにオブジェクトを追加する
    public GameObject AddBattleUIContainerChild(GameObject g)
    {
        // Parents under the current battle manager's container rather than one held here.
        return NGUITools.AddChild(BattleMgrBase.GetIns().BtlUIContainer, g);
    }
	// UIContainerにオブジェクトを追加する
	public GameObject AddUIContainerChild(GameObject GameObj)
	{
		return NGUITools.AddChild(m_UIContainer, GameObj);
	}
    // UIContainerにPrefabマネージャからGameObjを探して追加する
    public GameObject AddUIContainerChildPrefab(string str)
    {
        GameObject obj = NGUITools.AddChild(m_UIContainer, GameMgr.GetIns().GetPrefabMgr().Get(str));
        m_AddedUIGameObj.Add(obj);
        return obj;
    }
    public GameObject AddUIContainerChildPrefab(GameObject GameObj)
    {
        GameObject obj = NGUITools.AddChild(m_UIContainer, GameObj);
        m_AddedUIGameObj.Add(obj);
        return obj;
    }
    // SubUIContainerにオブジェクトを追加する
    public GameObject AddSubUIContainerChild(GameObject GameObj)
    {
        return NGUITools.AddChild(m_SubUIContainer, GameObj);
    }
    // SubUIContainerにPrefabマネージャからGameObjを探して追加する
    public GameObject AddSubUIContainerChildPrefab(string str)
    {
        GameObject obj = NGUITools.AddChild(m_SubUIContainer, GameMgr.GetIns().GetPrefabMgr().Get(str));
        return obj;
    }
    public GameObject AddSubUIContainerChildPrefab(GameObject GameObj)
    {
        return NGUITools.AddChild(m_SubUIContainer, GameObj);
    }
    //CameraContainerにオブジェクトを追加する
    public GameObject AddCameraContainerChild(GameObject GameObj)
    {
        GameObject obj = UnityEngine.Object.Instantiate<GameObject>(GameObj);
        // Setting transform.parent keeps the copy's world position, unlike the AddChild paths.
        obj.transform.parent = m_CameraContainer.transform;
        return obj;
    }
    
    
    // CameraContainerにPrefabマネージャからGameObjを探して追加する
    public GameObject AddCameraContainerChildPrefab(string str)
    {
        GameObject obj = UnityEngine.Object.Instantiate<GameObject>(GameMgr.GetIns().GetPrefabMgr().Get(str));
        obj.transform.parent = m_CameraContainer.transform;
        return obj;
    }
    
    
    
    
    
    //UIManagerにオブジェクトを追加する
    public GameObject AddUIManagerChildPrefab(GameObject gobj)
    {
        // These targets come from ToolboxGame.UIManager, not from the containers built here.
        GameObject obj = NGUITools.AddChild(ToolboxGame.UIManager.gameObject, gobj);
        return obj;
    }
    //UIManagerにPrefabマネージャからGameObjを探して追加する
    public GameObject AddUIManagerChildPrefab(string str)
    {
        GameObject obj = NGUITools.AddChild(ToolboxGame.UIManager.gameObject, GameMgr.GetIns().GetPrefabMgr().Get(str));
        return obj;
    }
    
    //UIManagerにオブジェクトを追加する
    public NguiObjs AddUIManagerChildPrefab(NguiObjs gobj)
    {
        GameObject obj = NGUITools.AddChild(ToolboxGame.UIManager.gameObject, gobj.gameObject);
        // Returns the NguiObjs component on the new copy, not the argument.
        return obj.GetComponent<NguiObjs>();
    }
    
    //UIManagerのrootにオブジェクトを追加する
    public GameObject AddUIManagerRootChildPrefab(GameObject gobj)
    {
        // Parents under UIManagerRoot, one level above the UIManager object used by the methods
        // before it.
        GameObject obj = NGUITools.AddChild(ToolboxGame.UIManager.UIManagerRoot.gameObject, gobj);
        return obj;
    }
    //UIManagerのrootにPrefabマネージャからGameObjを探して追加する
    public GameObject AddUIManagerRootChildPrefab(string str)
    {
        GameObject obj = NGUITools.AddChild(ToolboxGame.UIManager.UIManagerRoot.gameObject, GameMgr.GetIns().GetPrefabMgr().Get(str));
        return obj;
    }
    


	
    //GameObject
    public GameObject GetGameObj()
    {
        return m_GameObj;
    }

    //UIContainer
    public GameObject GetUIContainer()
    {
        return m_UIContainer;
    }
    
    //UIContainer
    public Camera GetUIContainerCam()
    {
        return m_UIContainerCamera;
    }
    
    //SubUIContainer
    public GameObject GetSubUIContainer()
    {
        return m_SubUIContainer;
    }

    //SubUICamera
    public Camera GetSubUICamera()
    {
        return m_SubUICam;
    }
    
    public GameObject GetCameraContainer()
    {
        return m_CameraContainer;
    }
}
