/*
 * Draws a sprite as its own mesh and feeds shine parameters to its shader through uv2. Start
 * copies the sprite's geometry and texture, works out each vertex's position across a rotated
 * band, then rewrites uv2 every frame from a looping timer via PackToFloat. The mesh belongs to
 * this component and is destroyed with it, and MainTex must be set before Start runs.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Effect
{
  public class Shiny : MonoBehaviour
  {
    [SerializeField] private Sprite _MainTex = null;
    [SerializeField, Range(0, 1)] private float _Width = 0.15f;
    [SerializeField, Range(0.01f, 1)] private float _Softness = 1;
    [SerializeField, Range(0, 1)] private float _Brightness = 1f;
    [SerializeField, Range(0, 1)] private float _Highlight = 1f;
    [SerializeField, Range(0, 360)] private float _Rotation = 0f;
    [SerializeField] private float _SpeedRate = 1f;
    [SerializeField] private float _Interval = 0f;

    public Sprite MainTex
    {
      set { _MainTex = value; }
    }

    private void Start()
    {
      var meshRenderer = GetComponent<MeshRenderer>();
      var propertyBlock = new MaterialPropertyBlock();
      propertyBlock.SetTexture("_MainTex", _MainTex.texture);
      meshRenderer.SetPropertyBlock(propertyBlock);
      
      var mesh = new Mesh();
      mesh.vertices = _MainTex.vertices.Select(x => (Vector3)x).ToArray();
      mesh.uv = _MainTex.uv;
      mesh.triangles = _MainTex.triangles.Select(x => (int)x).ToArray();

      var normalizedPos = new float[mesh.vertices.Length];
      var center = new Vector3(0.5f, 0.5f, 0);
      // Rotates around (0.5, 0.5) about z; the rotated y, clamped to 0..1, places each vertex
      // across the band.
      var rotation = Matrix4x4.TRS(
        center,
        Quaternion.Euler(0f, 0, _Rotation),
        Vector3.one
        ) * Matrix4x4.Translate(-center);
      Enumerable.Range(0, mesh.vertices.Length).ToList().ForEach(
        i => normalizedPos[i] = Mathf.Clamp01((rotation *
          new Vector4(mesh.vertices[i].x, mesh.vertices[i].y, mesh.vertices[i].z, 1)).y));
      var uv2 = new Vector2[mesh.vertices.Length];

      float timer = 0;
      this.UpdateAsObservable().Subscribe(_ =>
      {
        // Loops over 1 + _Interval; with _Interval 0.5 a timer of 1.2 packs as 1, holding the
        // sweep at its end.
        timer = Mathf.Repeat(timer + Time.deltaTime * _SpeedRate, 1 + _Interval);
        Enumerable.Range(0, mesh.vertices.Length).ToList().ForEach(
          i =>
          {
            uv2[i].x = PackToFloat(normalizedPos[i], _Softness, _Width, _Brightness);
            uv2[i].y = PackToFloat(Mathf.Min(timer, 1), _Highlight);
          });
        mesh.uv2 = uv2;
      });

      GetComponent<MeshFilter>().sharedMesh = mesh;
      this.OnDestroyAsObservable().Subscribe(_ => Destroy(mesh));
    }

    /// <summary>
    /// Four 0..1 values, 6 bits each, in 24 bits that a float holds exactly: (1, 1, 0.15, 1) gives
    /// 16556031.
    /// </summary>
    public static float PackToFloat(float x, float y, float z, float w)
    {
      return (Mathf.FloorToInt(w * 63) << 18) + (Mathf.FloorToInt(z * 63) << 12) +
        (Mathf.FloorToInt(y * 63) << 6) + Mathf.FloorToInt(x * 63);
    }

    /// <summary>
    /// Two 12-bit fields: timer 0.5 and highlight 1 give 2047 + 16773120.
    /// </summary>
    public static float PackToFloat(float x, float y)
    {
      return (Mathf.FloorToInt(y * 4095) << 12) + Mathf.FloorToInt(x * 4095);
    }
  }
}
