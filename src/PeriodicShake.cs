using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PeriodicShake : MonoBehaviour
{
    public float duration = 0.5f;
    public float speed = 3f;
    public float magnitude = 0.1f;
    public bool test = false;
    // Kept while a shake runs, so a restarted shake still moves around the camera's own place.
    Vector3? originalCamPos;

    public void PlayShake()
    {
        // Only one shake runs at a time, and a new call restarts it from the same position.
        StopAllCoroutines();
        StartCoroutine("Shake");
    }

    private void Update()
    {
        // Inspector switch for testing that resets itself, so it fires once.
        if (test)
        {
            test = false;
            PlayShake();
        }    
    }

    IEnumerator Shake()
    {
        float elapsed = 0f;
        // Random phases give each shake a different path.
        float randomStartX = Random.Range(-1000f, 1000f);
        float randomStartY = Random.Range(-1000f, 1000f);
        originalCamPos = originalCamPos ?? Camera.main.transform.position;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / duration;
            // The damper stays 1 for the first 75%, then falls linearly to 0: at 0.875 it is 0.5.
            float damper = 1f - Mathf.Clamp(4f * percentComplete - 3f, 0f, 1f);
            float alpha = randomStartX + percentComplete * speed;
            float beta = randomStartY + percentComplete * speed;
            float x = Mathf.Sin(alpha);
            float y = Mathf.Cos(beta);
            x *= magnitude * damper;
            y *= magnitude * damper;
            // x and y are offsets from the starting position.
            Camera.main.transform.position = originalCamPos.Value + new Vector3(x, y, 0);
            yield return null;
        }

        Camera.main.transform.position = originalCamPos.Value;
        originalCamPos = null;
    }
}
