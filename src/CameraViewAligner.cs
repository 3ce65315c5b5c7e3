/*
 * Places the object on an edge, corner or the centre of a camera's view, at the object's own
 * depth, then shifts it by offset and offsety along the camera's right and up axes. The placement
 * is recalculated when ScreenResizeDetector raises onResize, once on each enable after the
 * detector exists, on Reposition, and every frame when alignOnUpdate is set. After moving itself
 * it repositions each aligner in its children, so nested aligners are placed from the parent's new
 * position.
 */
using UnityEngine;
using System.Collections;

public class CameraViewAligner : MonoBehaviour
{
    /// <summary>
    /// Each value picks a horizontal shift (left, right or none) and a vertical shift (top, bottom
    /// or none) of half the view size; values naming centre on an axis keep the camera centre on
    /// that axis.
    /// </summary>
    public enum eAlignSide
    {
        topleft,
        topright,
        bottomright,
        bottomleft,
        left,
        right,
        top,
        bottom,
        centertop,
        centerbottom,
        leftcenter,
        rightcenter,
        center,
    }

    /// <summary>
    /// World-unit shift along the camera's right axis, applied after alignment; offsety does the
    /// same along the up axis.
    /// </summary>
    public float offset;
    public float offsety;
    public bool alignOnUpdate;
    public bool scaleWtoFitWidth;
    public bool scaleHtoFitWidth;
    public CameraViewAligner.eAlignSide alignSide = CameraViewAligner.eAlignSide.left;
    /// <summary>
    /// When null, Camera.main is used in edit mode and ScreenResizeDetector's camera in play mode.
    /// </summary>
    public Camera camSpace;

    private Vector3 size;

    private void Start()
    {
        MeshFilter meshFilter = this.GetComponent<MeshFilter>();
        if (meshFilter)
            this.size = meshFilter.mesh.bounds.size;
        this.StartCoroutine("WaitForScreenResizer");
    }

    /// <summary>
    /// Waits until the detector exists, because it may be created after this Start runs.
    /// </summary>
    private System.Collections.IEnumerator WaitForScreenResizer()
    {
        while (ScreenResizeDetector.instance == null)
            yield return null;
        ScreenResizeDetector.instance.onResize += new ScreenResizeDetector.ScreenResizeEvent(this.OnScreenResize);
    }

    private void OnDestroy()
    {
        ScreenResizeDetector.instance.onResize -= new ScreenResizeDetector.ScreenResizeEvent(this.OnScreenResize);
    }

    private void OnEnable()
    {
        // Each enable runs one alignment once the detector exists; OnDisable stops a wait that is
        // still pending.
        this.StartCoroutine("WatchForReposition");
    }

    private void OnDisable()
    {
        this.StopCoroutine("WatchForReposition");
    }

    private System.Collections.IEnumerator WatchForReposition()
    {
        while (ScreenResizeDetector.instance == null)
            yield return null;
        this.OnScreenResize();
    }

    public void Reposition()
    {
        this.OnScreenResize();
    }

    private void OnScreenResize()
    {
        Camera camera = this.camSpace;
        if (this.camSpace == null)
        {
            if (!Application.isPlaying)
            {
                camera = Camera.main;
                MeshFilter meshFilter = this.GetComponent<MeshFilter>();
                if (meshFilter)
                    this.size = meshFilter.mesh.bounds.size;
            }
            else
            {
                camera = ScreenResizeDetector.instance.camera;
            }
        }
        Vector3 position = this.transform.position;
        // Pixel aspect is used only in the orthographic case below.
        float aspect = (float) camera.pixelWidth / (float) camera.pixelHeight;
        float num1 = position.z - camera.transform.position.z;
        // Visible height at this depth is 2 * depth * tan(fov / 2), with 0.017453292 converting
        // degrees to radians. For depth 10 and fov 60 the height is 11.55, and with camera aspect
        // 1.5 the width is 17.32.
        float num2 = 2f * num1 * Mathf.Tan(camera.fieldOfView * 0.5f * 0.017453292f);
        float num3 = num2 * camera.aspect;
        if (camera.orthographic)
        {
            // An orthographic view's height does not depend on depth. For orthographicSize 5 on a
            // 1024x768 view, the height is 10 and the width is 13.33.
            num2 = camera.orthographicSize * 2f;
            num3 = num2 * aspect;
        }
        Vector3 up = camera.transform.up;
        Vector3 right = camera.transform.right;
        // Starts from the camera's x and y while keeping its own z, so every side is measured from
        // the view centre.
        position.x = camera.transform.position.x;
        position.y = camera.transform.position.y;
        if (this.alignSide == CameraViewAligner.eAlignSide.center || this.alignSide == CameraViewAligner.eAlignSide.centertop || this.alignSide == CameraViewAligner.eAlignSide.centerbottom)
            position += Vector3.zero;
        // Left-side values move half the width left; with width 17.32 that is 8.66. The object's
        // pivot, not its edge, lands on the view edge.
        if (this.alignSide == CameraViewAligner.eAlignSide.left || this.alignSide == CameraViewAligner.eAlignSide.bottomleft || (this.alignSide == CameraViewAligner.eAlignSide.topleft || this.alignSide == CameraViewAligner.eAlignSide.leftcenter))
            position -= (right * num3 / 2f);
        if (this.alignSide == CameraViewAligner.eAlignSide.right || this.alignSide == CameraViewAligner.eAlignSide.bottomright || (this.alignSide == CameraViewAligner.eAlignSide.topright || this.alignSide == CameraViewAligner.eAlignSide.rightcenter))
            position += right * num3 / 2f;
        if (this.alignSide == CameraViewAligner.eAlignSide.center || this.alignSide == CameraViewAligner.eAlignSide.rightcenter || this.alignSide == CameraViewAligner.eAlignSide.leftcenter)
            position += Vector3.zero;
        if (this.alignSide == CameraViewAligner.eAlignSide.top || this.alignSide == CameraViewAligner.eAlignSide.topleft || (this.alignSide == CameraViewAligner.eAlignSide.topright || this.alignSide == CameraViewAligner.eAlignSide.centertop))
            position += up * num2 / 2f;
        if (this.alignSide == CameraViewAligner.eAlignSide.bottom || this.alignSide == CameraViewAligner.eAlignSide.bottomleft || (this.alignSide == CameraViewAligner.eAlignSide.bottomright || this.alignSide == CameraViewAligner.eAlignSide.centerbottom))
            position -= up * num2 / 2f;
        position += this.offset * right;
        position += this.offsety * up;
        this.transform.position = position;
        // GetComponentsInChildren also returns this component, hence the self check.
        foreach (CameraViewAligner cameraViewAligner in this.GetComponentsInChildren<CameraViewAligner>())
        {
            if (!(cameraViewAligner == this))
                cameraViewAligner.Reposition();
        }
    }

    private void Update()
    {
        if (!this.alignOnUpdate)
            return;
        this.OnScreenResize();
    }
}
