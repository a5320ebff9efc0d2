// Replacement of the iTween animation library: MoveTo slides an object's position to a point over
// the given seconds of frames, evenly.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float seconds, elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        foreach (iTween running in target.GetComponents<iTween>()) Destroy(running);
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = position;
        tween.seconds = time;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.position = Vector3.Lerp(from, to, seconds > 0 ? elapsed / seconds : 1);
        if (elapsed >= seconds) Destroy(this);
    }
}
