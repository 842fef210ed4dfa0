/*
 * Draws a fading trail behind the moving object with a LineRenderer added in Start. Update keeps a
 * four-slot position history and, while the object moves, fills the gap between the two previous
 * positions with Bezier points that get a full lifetime. It then ages and trims those points, and
 * DrawLine sends them to the renderer newest first.
 */
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailRendererCustom : MonoBehaviour {

    LineRenderer lineObj;
    IList<Vector3> posList;
    IList<float> timeList;
    IList<Vector3> posPrevList;
    /// <summary>
    /// Largest single-frame move seen since Start; ResetPosition leaves it unchanged.
    /// </summary>
    float maxDist;
    bool isActive = false;

    public float time = 5.0f;
    public float startWidth = 1.0f;
    public float endWidth = 1.0f;
    public Color startColor = Color.white;
    public Color endColor = Color.white;
    
	void Start () {
		lineObj = gameObject.AddComponent<LineRenderer>();

        lineObj.startWidth = startWidth;
        lineObj.endWidth = endWidth;
        lineObj.startColor = startColor;
        lineObj.endColor = endColor;
        
        lineObj.materials = materials;
        lineObj.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        lineObj.receiveShadows = false;
        lineObj.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;

        posList = new List<Vector3>();
        timeList = new List<float>();
        // Four slots so indexes 0 to 3 are valid from the first Update; slot 0 always holds the
        // newest position.
        posPrevList = new List<Vector3>() {
            Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero
        };

        maxDist = 0;
        isActive = false;
	}

    public Material[] materials = new Material[1];

    void Update () {
        posPrevList.Insert(0, transform.position);
        posPrevList.RemoveAt(posPrevList.Count - 1);
        maxDist = Mathf.Max(maxDist, Vector3.Distance(posPrevList[0], posPrevList[1]));

        // 動いてない時は塗りつぶさない
        if (posPrevList[1] == posPrevList[2] && 
            posPrevList[2] == posPrevList[3])
        {
            // 消えていくだけ
            isActive = false;
        } else {
            // 動きだして一つだけ追加
            if (!isActive) {
                isActive = true;
                // The first frame of motion only arms the trail, so nothing is added, aged or
                // drawn until the next frame.
                return;
            }
        }

        // 直線だと補間が行われません
        if (posPrevList[1] != posPrevList[2]) {
            // 中間点を求める
            Vector3 cen1 = ((posPrevList[2] - posPrevList[3]) * 0.1f) + posPrevList[2];
            Vector3 cen2 = ((posPrevList[1] - posPrevList[0]) * 0.1f) + posPrevList[1];
            Vector3[] points;
            // Point count scales with this segment's length against maxDist: a segment half the
            // longest step gives 25, passed on as 27.
            int divide = (int)(Vector3.Distance(posPrevList[1], posPrevList[2]) / maxDist * 50.0f);
            points = MotionUtils.GetBezierCubic(
                posPrevList[2], cen1, cen2, posPrevList[1], divide + 2);

            for (int i=1; i<points.Length; ++i) {
                // Front insertion keeps posList newest first, and timeList stays aligned with it
                // index for index.
                posList.Insert(0, points[i]);
                timeList.Insert(0, time);
            }
        }

        // 時間を消費
        for (int i=0; i<timeList.Count; ++i) {
            timeList[i] -= Time.deltaTime;
            // Lifetimes shrink toward the tail, so the first expired entry and everything after it
            // are removed together.
            if (timeList[i] < 0) {
                while (i < timeList.Count) {
                    timeList.RemoveAt(i);
                    posList.RemoveAt(i);
                }
                break;
            }
        }

        DrawLine();
	}

    void DrawLine() {
        lineObj.positionCount = posList.Count;
        for (int i=0; i<posList.Count; ++i) {
            lineObj.SetPosition(i, posList[i]);
        }
    }

    /// <summary>
    /// Gameobjectの座標が急に変わった時に発生する軌道を消す
    /// </summary>
    public void ResetPosition() {
        // Null until Start has run.
        if (posList != null) {
            posList.Clear();
            timeList.Clear();
            DrawLine();
        }

        if (posPrevList != null) {
            // Filling the history with the current position makes the next Update see no motion,
            // so no segment spans the jump.
            for (int i = 0; i < posPrevList.Count; i++) {
                posPrevList[i] = transform.position;
            }
        }
    }
}
