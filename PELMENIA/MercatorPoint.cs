using DPoint = System.Drawing.Point;

namespace PELMENIA
{
  /// <summary>
  /// Структура данных, описывающая координаты точки в проекции Меркатора.
  /// </summary>
  public struct MercatorPoint 
  {
    /// <summary>
    /// Координата X
    /// </summary>
    public int x;
    /// <summary>
    /// Координата Y
    /// </summary>
    public int y;

    /// <summary>
    /// Конструирует новый объект <see cref="MercatorPoint"/>.
    /// </summary>
    /// <param name="p">Точка.</param>
    public MercatorPoint(DPoint p)
    {
      // Copies X and Y as they are, with no scaling or projection.
      x = p.X;
      y= p.Y;
    } //MercatorPoint
    /// <summary>
    /// Конструирует новый объект <see cref="MercatorPoint"/>.
    /// </summary>
    /// <param name="_x">Координата X.</param>
    /// <param name="_y">Координата Y.</param>
    public MercatorPoint(int _x, int _y)
    {
      x = _x;
      y = _y;
    } //MercatorPoint
    /// <summary>
    /// Переводит объект в структуру <see cref="System.Drawing.Point"/>.
    /// </summary>
    public DPoint ToPoint()
    {
      // Mirrors the Point constructor, so MercatorPoint(p).ToPoint() equals p.
      return new DPoint(x, y);
    }
  } //MercatorPoint
} //PELMENIA
