/*
 * Applies the same packed shine parameters to a UI graphic's vertices through uv1. An Update
 * subscription advances a looping timer and marks the vertices dirty, so ModifyMesh runs again
 * each frame and repacks every vertex with the new timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App.Effect
{
  public class ShinyUI : BaseMeshEffect
  {
    [SerializeField, Range(0, 360)] private float _Rotation = 0f;
    [SerializeField] private float _Speed = 1f;
    [SerializeField] private float _Interval = 1f;
    [SerializeField, Range(0, 1)] private float _Width = 0.15f;
    [SerializeField, Range(0.01f, 1)] private float _Softness = 1;
    [SerializeField, Range(0, 1)] private float _Brightness = 1f;
    [SerializeField, Range(0, 1)] private float _Highlight = 1f;
    private float _Timer = 0f;

    protected override void Start()
    {
      base.Start();
      this.UpdateAsObservable().Subscribe(_ =>
      {
        _Timer = Mathf.Repeat(_Timer + Time.deltaTime * _Speed, _Interval + 1);
        graphic.SetVerticesDirty();
      });
    }

    public override void ModifyMesh(VertexHelper vh)
    {
      var rect = graphic.rectTransform.rect;
      var vertex = new UIVertex();

      var center = new Vector3(0.5f, 0.5f);
      var scale = new Vector3(1 / rect.width, 1 / rect.height, 1);
      // Scales by the rect size, rotates about z, then offsets by 0.5. With a centred pivot and no
      // rotation, an edge vertex lands at 0 or 1; for example, height 100 and y 50 give 1.
      var matrix = Matrix4x4.TRS(
        center,
        Quaternion.Euler(0, 0, _Rotation),
        scale
        );
      for (var i = 0; i < vh.currentVertCount; i++)
      {
        vh.PopulateUIVertex(ref vertex, i);
        var pos = (Vector2)(matrix * new Vector4(vertex.position.x, vertex.position.y,
          vertex.position.z, 1));
        vertex.uv1.x = Shiny.PackToFloat(Mathf.Clamp01(pos.y), _Softness, _Width, _Brightness);
        vertex.uv1.y = Shiny.PackToFloat(Mathf.Clamp01(_Timer), _Highlight);
        vh.SetUIVertex(vertex, i);
      }
    }
  }
}
