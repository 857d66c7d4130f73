/*
 * Turns a sideways drag into a shot ray. Faster horizontal pointer movement raises a smoothed
 * frequency, which is quantized into one of three power levels that pick the ray color and its
 * sway speed. During the drag, Visualize lifts the line renderer every frame and OnDrag appends
 * points, so the line traces the pointer's x path as a rising wave, while Update tints the power
 * bar toward the current level's color. Ending the drag shoots. The R, G and B keys shoot a fixed
 * color regardless of AllowShoot. AllowShoot gates the drag handlers, is cleared after every shot
 * and is never set in this class.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RayShooter : MonoBehaviour
{
    [HideInInspector]
    public bool AllowShoot;

    [Header("References")]
    public GameObject rayPrefab;
    public LineRenderer visualizer;
    public Image powerBar;

    [Header("Properties")]
    public float visualizerYSpeed = 0.1f;
    public float visualizeWidth = 4f;
    public float highFreq = 1400;
    public float lowFreq = 800;

    /// <summary>
    /// Handle used to stop Visualize when the drag ends or a shot is fired.
    /// </summary>
    Coroutine visualizerRoutine;
    Vector2 visualizerInitPos;
    /// <summary>
    /// Pointer x of the previous drag sample, where the next smoothed segment starts.
    /// </summary>
    Vector2 lastPoint = Vector2.zero;
    Color currentPowerColor = Color.clear;

    bool cancelDrag = false;
    bool dragging = false;
    /// <summary>
    /// Moving average of the absolute horizontal pointer delta per drag event.
    /// </summary>
    float currentFreq = 0;
    float lastDragTime = 0;
    /// <summary>
    /// Level 0, 1 or 2; it indexes Config.RayColors and becomes power level quantized + 1.
    /// </summary>
    int quantized = 0;
    /// <summary>
    /// Height the visualizer has risen since OnDrag last drew; it is turned into a count of points
    /// to insert.
    /// </summary>
    float deltaY =0;

    void Start()
    {
        visualizerInitPos = visualizer.transform.position;
    }

    public void OnBeginDrag(BaseEventData data)
    {
        if (!AllowShoot)
        {
            return;
        }
        PointerEventData pointer = data as PointerEventData;
        Vector2 currentPosition = Camera.main.ScreenToWorldPoint(pointer.position);
        // x is clamped to ±visualizeWidth and y is pinned to 0; the line is then reset to a single
        // point at the visualizer's own origin.
        currentPosition.x = Mathf.Clamp(currentPosition.x, -visualizeWidth, visualizeWidth);
        currentPosition.y = 0;
        lastPoint = currentPosition;
        visualizer.numPositions = 1;
        visualizer.transform.position = visualizerInitPos;
        visualizer.SetPosition(0, Vector2.zero);
        visualizerRoutine = StartCoroutine(Visualize());
        deltaY = 0;

        lastDragTime = Time.time;
        currentFreq = 0;
        dragging = true;
        cancelDrag = false;

        print("Begin Drag");
    }

    public void OnDrag(BaseEventData data)
    {
        if (!AllowShoot)
        {
            return;
        }
        if (cancelDrag || !dragging)
        {
            return;
        }
        PointerEventData pointer = data as PointerEventData;
        Vector2 currentPosition = Camera.main.ScreenToWorldPoint(pointer.position);

        float dt = Time.time - lastDragTime;
        print("dt: " + dt);
        // Events with no horizontal movement leave the frequency, level and line unchanged.
        if (Mathf.Approximately(Mathf.Abs(pointer.delta.x), 0f))
        {
            return;
        }

        float curFreq = Mathf.Abs(pointer.delta.x);
        // Each event moves the average 5% toward the new value: from 0, steady input of 1000 gives
        // 50, then 97.5.
        currentFreq = currentFreq * 0.95f + curFreq * 0.05f;
        lastDragTime = Time.time;
        // InverseLerp clamps to 0..1 and doubling maps it to 0..2. With the defaults 800 and 1400,
        // an average below 950 rounds to 0, 1100 gives 1, and above 1250 gives 2.
        float df = Mathf.InverseLerp(lowFreq, highFreq, currentFreq) * 2f; //0 = low, 1 = medium, 2 = high
        int quant = Mathf.Clamp(Mathf.RoundToInt(df), 0, 2);
        print("FREQ: " + currentFreq + ", DF: " + df + ", QUANT: " + quant);
        quantized = quant;

        currentPosition.x = Mathf.Clamp(currentPosition.x, -visualizeWidth, visualizeWidth);
        currentPosition.y = visualizerInitPos.y;
        // The number of points to insert is the rise divided by the per-frame rise, so a deltaY of
        // 0.3 at speed 0.1 gives 3.
        int visPositions = Mathf.RoundToInt(deltaY / visualizerYSpeed);
        for (int i = 0; i < visPositions; ++i)
        {
            Vector2 pos = new Vector2();
            // Taking the square root of the fraction moves x off lastPoint quickly before
            // SmoothStep. y runs from pos.y + deltaY at i = 0 toward pos.y, spreading the points
            // over the height risen.
            float ft = Mathf.Sqrt((float)i / visPositions);
            pos.x = Mathf.SmoothStep(lastPoint.x, currentPosition.x, ft);
            pos.y = (currentPosition.y - visualizer.transform.position.y);

            pos.y = Mathf.Lerp(pos.y + deltaY, pos.y, (float)i / visPositions);

            visualizer.numPositions++;
            visualizer.SetPosition(visualizer.numPositions - 1, pos);
        }

        lastPoint = currentPosition;
        // Resetting deltaY means the next event counts only new rise; the closing point is the
        // pointer relative to the visualizer.
        deltaY = 0;
        visualizer.numPositions++;
        visualizer.SetPosition(visualizer.numPositions - 1, (currentPosition) - (Vector2)visualizer.transform.position);
    }

    public void OnEndDrag(BaseEventData data)
    {
        if (!AllowShoot)
        {
            return;
        }
        if (cancelDrag || !dragging)
        {
            return;
        }
        // Clearing dragging first means shootRay will not try to stop the routine a second time.
        dragging = false;
        PointerEventData pointer = data as PointerEventData;
        Vector2 currentPosition = Camera.main.ScreenToWorldPoint(pointer.position);
        currentPosition.x = Mathf.Clamp(currentPosition.x, -visualizeWidth, visualizeWidth);
        currentPosition.y = visualizerInitPos.y;
        
        StopCoroutine(visualizerRoutine);

        print("End Drag");

        shootRay();
        currentFreq = 0;
    }

    System.Collections.IEnumerator Visualize()
    {
        // Waits one frame, then lifts the line visualizerYSpeed at each end of frame and adds the
        // same amount to deltaY for OnDrag.
        yield return null;
        while (true)
        {
            Vector2 pos = visualizer.transform.position;
            pos.y += visualizerYSpeed;
            deltaY += visualizerYSpeed;
            visualizer.transform.position = pos;
            yield return new WaitForEndOfFrame();
        }
    }

    void Update()
    {
        if (dragging)
        {
            currentPowerColor = Config.RayColors[quantized];
        }
        else
        {
            currentPowerColor = Color.clear;
        }
        // The bar eases toward the level color, or toward clear when not dragging, at a rate of
        // Time.deltaTime * 4 per frame.
        powerBar.color = Color.Lerp(powerBar.color, currentPowerColor, Time.deltaTime * 4);

        if (Input.GetKeyUp(KeyCode.R))
        {
            shootRay(Config.RayColor.Red);
        }
        else if (Input.GetKeyUp(KeyCode.G))
        {
            shootRay(Config.RayColor.Green);
        }
        else if (Input.GetKeyUp(KeyCode.B))
        {
            shootRay(Config.RayColor.Blue);
        }
    }

    void shootRay(Config.RayColor? chosenColor = null)
    {
        // The power level runs 1 to 3, from quantized for drag shots or from enum value + 1 for
        // key shots. SetColor gets level - 1 and the sway speed omegaX is level * 20, so quantized
        // 2 gives 60.
        int currentPowerLevel = 1;
        if (!chosenColor.HasValue)
        {
            currentPowerLevel = quantized + 1;
        }
        else
        {
            currentPowerLevel = (int)chosenColor.Value + 1;
        }
        // A key shot fired during a drag ends that drag and its rise.
        if (dragging)
        {
            dragging = false;
            StopCoroutine(visualizerRoutine);
        }
        visualizer.numPositions = 0;
        LightRay ray = Instantiate(rayPrefab).GetComponent<LightRay>();
        // The new ray starts at the shooter's position, heading up.
        ray.transform.position = this.transform.position;
        ray.SetColor((Config.RayColor)(currentPowerLevel - 1));
        ray.SetDirection(Vector2.up);
        SineMotion oscillator = ray.GetComponentInChildren<SineMotion>();
        oscillator.omegaX = currentPowerLevel * 20;
        ray.gameObject.SetActive(true);
        AllowShoot = false;
    }
}
