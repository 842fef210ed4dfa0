/*
 * Draws an animated arrow between two objects: a quadratic Bezier curve is sampled into DivideCnt
 * points, a pool of effect objects steps along its segments over time, and ArrowHead is placed on
 * the target. ShowArrow stores the endpoints and switches on the per-frame update. HideArrow
 * switches it off and deactivates the pool and this object. Start builds the pool and index list
 * that both HideArrow and the update index into.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;


/// <summary>
/// 場以外カードに表示する矢印演出の制御
/// </summary>
public class ArrowControl : MonoBehaviour 
{
	/// <summary>
	/// 矢印の描画分割数
	/// </summary>
	[SerializeField]
	int DivideCnt = 10;
	
	[SerializeField]
	GameObject ArrowHead;
	
	[SerializeField]
	GameObject ArrowEfc;
	
	[SerializeField]
	Boolean isEvo;
	
	IList<GameObject> ArrowEfcList;
	GameObject FromObj;
	GameObject ToObj;
	
	Boolean isOn = false;
	Boolean _isTargettingEnemy = false;
	float ChangeTime = 0;
	
	IList<int> ArrowTarList;
	
    void Start() 
	{
		ArrowEfcList = new List<GameObject>();
		
		ArrowEfcList.Add(ArrowEfc);
		// The serialized ArrowEfc is slot 0, so the copies fill slots 1 to DivideCnt-1.
		for(int i=1;i < DivideCnt;i++) 
		{
			GameObject obj = Instantiate(ArrowEfc) as GameObject;
			if(null == obj) 
			{
				continue;
			}
			
			obj.transform.parent = this.transform;
			ArrowEfcList.Add(obj);
		}
		
		ArrowTarList = new List<int>();
		// Pool slot i starts on curve segment i; rotating this list moves every effect forward one
		// segment.
		for(int i=0;i < DivideCnt;i++) 
		{
			ArrowTarList.Add(i);
		}
		
		HideArrow();
    }
	
	void Update() 
	{
		if(isOn == true) 
		{
			SetArrowLine();
		}
	}
	
	/// <summary>
	/// 矢印表示
	/// </summary>
	/// <param name="fromObj">Status object.</param>
	/// <param name="toObj">Status object.</param>
	public void ShowArrow(GameObject fromObj,GameObject toObj,Boolean isTargettingEnemy) 
	{
		FromObj = fromObj;
		ToObj = toObj;
		_isTargettingEnemy = isTargettingEnemy;
		
		isOn = true;
		this.gameObject.SetActive(true);
	}
	
	public void HideArrow() 
	{
		isOn = false;
		
		for(int i=0;i < DivideCnt;i++) 
		{
			ArrowEfcList[i].SetActive(false);
		}
		
		this.gameObject.SetActive(false);
	}
	
	
	void SetArrowLine() 
	{
		if(isEvo == true) 
		{
			// Evolve arrows drain the timer five times faster, stepping every 0.2 seconds instead
			// of every second.
			ChangeTime -= Time.deltaTime * 5;
		}
		else 
		{
			ChangeTime -= Time.deltaTime;
		}
		
		// When the timer runs out, the list rotates left, e.g. [0,1,...,9] becomes [1,...,9,0],
		// and the last slot wraps to the start.
		if(ChangeTime <= 0) 
		{
			ChangeTime = 1.0f;
			
			ArrowTarList.Add(ArrowTarList[0]);
			ArrowTarList.RemoveAt(0);
		}

		ArrowHead.transform.position = ToObj.transform.position;
		
		Vector3 pos1 = FromObj.transform.position;
		// When targeting an enemy, the control point is based at the source; otherwise it is based
		// at the target.
		Vector3 pos2 = _isTargettingEnemy ? FromObj.transform.position : ToObj.transform.position;
		Vector3 pos3 = ToObj.transform.position;
		
		// With endpoint distance d, the control point moves d back along z and 0.5d up, e.g. d=4
		// gives 4 back and 2 up.
		Vector3 intermediatePoint = pos2 + Vector3.back * Vector3.Distance(pos1, pos3) + Vector3.down * Vector3.Distance(pos1, pos3) * -0.5f;
		
		Vector3[] AfterPos = new Vector3[DivideCnt];
		
		AfterPos = MotionUtils.GetBezierQuad(pos1, intermediatePoint, pos3, DivideCnt);
		
		for(int i=0;i < AfterPos.Length;i++) 
		{
			// Rate rises from 0 to 1 as ChangeTime falls from 1 to 0, sliding each effect from
			// point k-1 to point k.
			float Rate = 1.0f - ChangeTime;
			
			// Index 0 has no earlier point, so that slot is hidden at the curve start.
			if(ArrowTarList[i] != 0) 
			{
				ArrowEfcList[i].SetActive(true);
				ArrowEfcList[i].transform.position = (AfterPos[ArrowTarList[i]] - AfterPos[ArrowTarList[i] - 1]) * Rate + AfterPos[ArrowTarList[i] - 1];
			}
			else 
			{
				ArrowEfcList[i].SetActive(false);
				ArrowEfcList[i].transform.position = AfterPos[0];
			}
		}
	}
}
