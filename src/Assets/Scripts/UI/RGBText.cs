/*
 * Cycles the text colour around the hue wheel at full saturation and brightness, making speed hue
 * turns per second.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RGBText : MonoBehaviour {

    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private float speed;
    private float t;



    void Start () {
		
	}
	
	void Update () {
        t += Time.deltaTime * speed;
        if(t > 1) {
            t = t % 1;
        }
        text.color = Color.HSVToRGB(t, 1f, 1f);
    }
}
