/*
 * A Graphic that emits an empty mesh and ignores dirty requests, so it never draws anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class BNonDrawingGraphic : Graphic
{
  public override void SetMaterialDirty()
  {
  }

  public override void SetVerticesDirty()
  {
  }

  protected override void OnPopulateMesh(VertexHelper vh)
  {
    vh.Clear();
  }
}
