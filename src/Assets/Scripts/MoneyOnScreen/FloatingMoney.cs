/*
 * Runs a pop-up money label that grows from nothing, overshoots, and settles slightly smaller. It
 * then waits briefly and drifts upward while fading out, and finally destroys its own GameObject.
 * A caller sets the amount with SetMoney and starts the animation with one of the setPos
 * overloads. One overload anchors the label to a fixed world point. The other makes it follow a
 * GameObject's position on every frame of the rise.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using IcyUtils;

public class FloatingMoney : MonoBehaviour {

    [SerializeField]
    private MoneyText moneyValue;

    [SerializeField]
    private TextMeshProUGUI[] allText;

    private GameObject sliderObject;
    
    private Vector3 smallScale = new Vector3(0, 0,0);
    private Vector3 largeScale = new Vector3(12, 12, 12);
    private Vector3 extraPos = new Vector3(0, 100, 0);

    private Vector3 startPos;

    /// <summary>
    /// Seconds for the grow phase. The settle phase shrinks back from full size until t falls to
    /// 80% of this value.
    /// </summary>
    private float growthTime = 0.25f;
    private float disappearTime = 1;

    private float distance = 100;
    private float power = 2;

    float t;

    public void SetLargeScale(Vector3 _largeScale) {

        largeScale = _largeScale;
    }

    /// <summary>
    /// Anchors the label to a fixed point. Clearing sliderObject makes the rise phase use startPos
    /// instead of following an object.
    /// </summary>
    public void setPos(Vector3 _startPos) {

        startPos = _startPos;

        sliderObject = null;

        this.transform.position = _startPos + extraPos;

        this.transform.localScale = smallScale;

        StartCoroutine("Animate");
    }

    /// <summary>
    /// Anchors the label to a GameObject that the rise phase re-reads every frame, so the label
    /// moves with it. startPos is left unchanged.
    /// </summary>
    public void setPos(GameObject sliderLocation) {


        sliderObject = sliderLocation;
        this.transform.position = sliderObject.transform.position + extraPos;

        this.transform.localScale = smallScale;

        StartCoroutine("Animate");
    }

    public void SetMoney(double cost) {

        moneyValue.UpdateValue(cost);
    }

    IEnumerator Animate() {

        float t = 0;
        bool finishedFirstPass = false;
        bool finishedGrow = false;

		// t climbs to 0.25 while the scale goes from 0 to largeScale. It then runs backwards until
		// t ≤ 0.2, so the label ends at 80% of largeScale.
		while(!finishedGrow) {

            t += (finishedFirstPass == false) ? Time.deltaTime : -Time.deltaTime;

            t = Mathf.Clamp(t, 0, growthTime);

            float scaledT = t / growthTime;

            transform.localScale = Vector3.Lerp(smallScale, largeScale, scaledT);

            // An exact equality check is reliable here because Mathf.Clamp returns growthTime
            // itself once t exceeds it.
            if (!finishedFirstPass && t == growthTime) {

                finishedFirstPass = true;
            }

            else if (finishedFirstPass && t <= growthTime * 0.8f) {
                finishedGrow = true;
            }

            yield return null;
        }

        yield return new WaitForSecondsRealtime(0.2f);

        t = 0f;

        // Over one second the label rises up to 100 units above its anchor and its alpha falls
        // from 1 toward 0.
        while (t < disappearTime) {

            float scaledT = t / disappearTime;

            float powerT = scaledT.PowerClamp( 0.6f);

            float alpha = (1 - scaledT);

            Vector3 pos;

            if (sliderObject != null) {
                pos = sliderObject.transform.position + extraPos + new Vector3(0, distance * powerT, 0);
            }

            else {
                pos = startPos + extraPos + new Vector3(0, distance * powerT, 0);
            }

            transform.position = pos;

            foreach (TextMeshProUGUI text in allText) {

                Color col = text.color;

                col.a = alpha;

                text.color = col;
            }

            t += Time.deltaTime;

            t = Mathf.Clamp(t, 0f, disappearTime);

            yield return null;

            
        }


        // Removes the whole label object once the fade completes.
        Destroy(this.gameObject);

    }

	// Update is called once per frame
	void Update () {
		
	}
}
