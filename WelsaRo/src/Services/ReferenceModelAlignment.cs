/*
 * Holds the placement of a reference model: three axis vectors, an origin point and a scale
 * factor, all freely settable.
 */
using WelsaRo.Interfaces;
using WelsaRo.Models;

namespace WelsaRo.Services
{
  internal class ReferenceModelAlignment : IReferenceModelAlignment
  {
    public Vector3 AxisX { get; set; }
    public Vector3 AxisY { get; set; }
    public Vector3 AxisZ { get; set; }
    public Vector3 Origin { get; set; }
    public double Scale { get; set; }
  }
}
