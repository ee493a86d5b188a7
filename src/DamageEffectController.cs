/*
 * Shows a floating damage number that rises, holds, fades and then destroys its own object, so
 * each instance plays once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DamageEffectController : MonoBehaviour {
    [SerializeField]
    private TextMesh textMesh;
    private Vector3 defaultPosition;

    private void Awake() {
        gameObject.SetActive(false);   
    }

    public void Play(string text) {
        textMesh.text = text;
        textMesh.color = new Color(1f, 1f, 1f, 1f);
        // The object's local position at the time Play is called is the baseline for the rise.
        defaultPosition = transform.localPosition;
        gameObject.SetActive(true);
        StartCoroutine(animation());
    }

    private IEnumerator animation() {
        yield return 0;
        float time = 0f;
        float timeOut = 0.2f;
        var position = defaultPosition;
        while (time < timeOut) {
            time += Time.deltaTime;
            time = Mathf.Clamp(time, 0f, timeOut);
            // Rises 0.5 units over 0.2s. At time 0.1 the text sits 0.25 above the baseline, and
            // the clamp stops overshoot on a long frame.
            position.y = defaultPosition.y + 0.5f*(time/timeOut);
            transform.localPosition = position;
            yield return 0;
        }
        position.y = defaultPosition.y + 0.5f;
        transform.localPosition = position;

        yield return new WaitForSeconds(0.3f);

        // After a 0.3s hold, alpha drops linearly from 1 to 0 over 0.3s. The final assignments set
        // exact end values before the object is destroyed.
        var color = textMesh.color;
        timeOut = 0.3f;
        time = 0f;
        while (time < timeOut) {
            time += Time.deltaTime;
            time = Mathf.Clamp(time, 0f, timeOut);
            color.a = 1f - (time/timeOut);
            textMesh.color = color;
            transform.localPosition = position;
            yield return 0;
        }
        color.a = 0f;
        textMesh.color = color;
        transform.localPosition = position;
        yield return 0;

        Destroy(gameObject);
        yield return 0;
    }

    private void Start() {
    
    }

    private void Update() {
    
    }
}
