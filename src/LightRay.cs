/*
 * Moves a ray object each frame along its direction at its speed and reacts to trigger contacts by
 * tag. A goal may win the level and then ends the ray. A mirror reflects the ray and a prism
 * refracts it on entry and on exit. A mirror back, a filter of another color, or leaving a
 * boundary ends it. The shooter calls SetColor and SetDirection after instantiating the ray.
 * DestroyRay stops the motion, stretches the trail and removes the object three seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightRay : MonoBehaviour
{
    public Rigidbody2D rbody;
    public SineMotion oscillator;
    public TrailRenderer trail;
    public TrailRenderer glowTrail;
    public CircleCollider2D cCollirder;

    [HideInInspector]
    public Config.RayColor currentRayColor;

    const int raycastLayerMask = 1 << 9; // Just consider one layer (bit index 9)

    public float speed = 1;
    public Vector2 direction = Vector2.up;

    /// <summary>
    /// Colliders the ray overlaps right now. Entry ignores a collider already listed, and exit
    /// removes it along with any destroyed entries.
    /// </summary>
    List<Collider2D> currentColliders = new List<Collider2D>();

    void Update()
    {
        try
        {
            // The step is direction * speed * Time.deltaTime, so with a unit direction, speed is
            // in world units a second; the speed 0 set by DestroyRay freezes the ray here.
            transform.position += (Vector3)(direction * speed * Time.deltaTime);
        }
        catch
        {
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // A collider still in the list has not been exited yet, so its effect is not applied a
        // second time.
        if (currentColliders.Contains(other))
        {
            return;
        }
        currentColliders.Add(other);

        if (other.CompareTag("Goal"))
        {
            // The level is won only when the ray color equals the goal color, but the ray is ended
            // 0.1 seconds later in both cases.
            if (GameController.Instance.currentGoalColor == currentRayColor)
            {
                GameController.Instance.Win();
            }
            StartCoroutine(Utils.DoDelayed(0.1f, () => DestroyRay()));
        }
        else if (other.CompareTag("Mirror"))
        {
            print("Collide with mirror!");
            // The parent's z rotation becomes a unit vector that Vector2.Reflect treats as the
            // normal: angle 0 gives (1,0), so a ray moving (1,1) leaves as (-1,1).
            float angle = other.transform.parent.localEulerAngles.z;
            Vector2 mirrorDir = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
            Vector2 outDir = Vector2.Reflect(direction, mirrorDir);
            
            SetDirection(outDir);
        }
        else if (other.CompareTag("MirrorBack"))
        {
            DestroyRay();
        }
        else if (other.CompareTag("Prism"))
        {
            LevelElement prism = other.gameObject.GetComponent<LevelElement>() ?? other.gameObject.GetComponentInParent<LevelElement>();
            // The normal is (sin a, cos a) for prism angle a, so 0 degrees gives (0,1) and 90
            // gives (1,0); Refract gets false here on entry and true on exit.
            float angle = prism.transform.localEulerAngles.z;
            Vector2 normalDir = new Vector2(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad));
            Vector2 outDir = prism.Refract(direction, normalDir, false, currentRayColor);

            Debug.DrawRay(transform.position, direction, Color.blue, 2);
            Debug.DrawRay(transform.position, outDir, Color.red, 2);
            


            SetDirection(outDir);
        }
        else if (other.CompareTag("Filter"))
        {
            LevelElement filter = other.gameObject.GetComponent<LevelElement>() ?? other.gameObject.GetComponentInParent<LevelElement>();

            // A ray whose color differs from the filter color is ended; a matching ray passes
            // through unchanged.
            if (currentRayColor != filter.filterColor)
            {
                DestroyRay();
            }
        }

    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Destroyed colliders compare equal to null, so the loop drops them; --i re-checks the
        // same index after RemoveAt shifts later items down.
        if (currentColliders.Contains(other))
        {
            currentColliders.Remove(other);
        }
        for (int i = 0; i < currentColliders.Count; ++i)
        {
            if (currentColliders[i] == null)
            {
                currentColliders.RemoveAt(i);
                --i;
            }
        }

        // Exiting a Boundary trigger means the ray has left the play area.
        if (other.CompareTag("Boundary"))
        {
            DestroyRay();
        }
        else if (other.CompareTag("Prism"))
        {
            LevelElement prism = other.gameObject.GetComponent<LevelElement>() ?? other.gameObject.GetComponentInParent<LevelElement>();
            float angle = prism.transform.localEulerAngles.z;
            // The exit normal uses the prism angle plus 30 degrees; at angle 0 it is (sin 30, cos
            // 30) = (0.5, 0.866).
            Vector2 normalDir = new Vector2(Mathf.Sin((angle + 30f) * Mathf.Deg2Rad), Mathf.Cos((angle + 30f) * Mathf.Deg2Rad));
            Vector2 outDir = prism.Refract(direction, normalDir, true, currentRayColor);
            SetDirection(outDir);
        }
    }

    public void DestroyRay()
    {
        // Speed 0 stops Update's movement and disabling SineMotion stops the sideways sway.
        speed = 0;
        GetComponentInChildren<SineMotion>().enabled = false;
        // t0 keeps the trail time from before the coroutine lerps it toward 1 over one second.
        float t0 = trail.time;
        StartCoroutine(Utils.DoOverTime(1, (dt) =>
        {
            trail.time = Mathf.Lerp(t0, 1, dt);
        }));
        trail.time = 1;                
        
        Destroy(gameObject, 3f);
    }

    public void SetDirection(Vector2 dir)
    {
        direction = dir;
        Vector3 euler = transform.localEulerAngles;
        // z = -atan2(x, y) in degrees, so up (0,1) gives 0 and right (1,0) gives -90, which turns
        // the transform's up axis to face the direction.
        euler.z = -Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
        transform.localEulerAngles = euler;
    }

    public void SetColor(Config.RayColor rayColor)
    {
        // The color is picked by the enum's integer value. Both trails end fully transparent: the
        // main trail fades from the full color, and the glow trail starts at half that alpha
        // (alpha 1 gives 1 to 0 and 0.5 to 0).
        Color nc = Config.RayColors[(int)rayColor];
        trail.startColor = nc;
        Color ghostCol = nc;
        ghostCol.a *= 0.5f;
        glowTrail.startColor = ghostCol;
        nc.a = 0;
        ghostCol.a = 0;
        trail.endColor = ghostCol;
        glowTrail.endColor = nc;

        // The goal and filter checks read this value, and it is passed on to Refract.
        currentRayColor = rayColor;
    }
}
