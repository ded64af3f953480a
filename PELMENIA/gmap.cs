/*
 * Renders a tiled map into a FrameBuffer back buffer, draws overlays on it, and copies it into a
 * window control when that control paints. The view state lives in M: center in WGS84 and Mercator
 * pixels, the block holding the center, window size and zoom. SetMapCenter, Zoom and the JumpTo
 * methods update M, and RedrawMap then clears the buffer and draws tiles. At zoom 0 and 1 the
 * whole world is drawn centered; at other zooms cached blocks are drawn in rings around the center
 * block. When both network flags are on, blocks not yet cached get a placeholder and a task in
 * MapLoadingPool, whose callback OnTaskPoolLoad draws the fetched image into the buffer. RedrawMap
 * and Refresh re-post themselves to the window's thread with BeginInvoke, and DrawFromBackBuffer
 * blits the buffer at the current drag offset and adds the scale bar.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using PELMENIA;
using PELMENIA.Properties;

#endregion

namespace PELMENIA
{
  /// <summary>
  /// Главный класс, прорисовывает карту, автоматически загружает карты,
  /// использует пул для разделения потоков прорисовки и загрузки карт.
  /// </summary>
  public class GMap
  {
    /// <summary> msdn colors library: http://www.microsoft.com/resources/documentation/windows/xp/all/proddocs/en-us/gdi_color_table.mspx </summary>
    public static readonly Color trackColorDefault = Color.SteelBlue;

    /// <summary>
    /// Lock used only by LoadMapsFromNetwork, so that reading the flag, or changing it and aborting
    /// the network loader, happens as one step.
    /// </summary>
    private readonly object m_sync = new object();
    /// <summary> Шрифт текста для вывода масштаба </summary>
    private static Font m_scale_font = new Font(FontFamily.GenericSansSerif, 10,
                                                FontStyle.Bold);

    /// <summary> Карандаш для вывода текста на масштабной линейке </summary>
    private static Pen m_scale_pen = new Pen(Brushes.Black, 2);

    /// <summary> Карандаш для рамки масштабной линейки </summary>
    private static Pen m_scale_border_pen = new Pen(Brushes.Gray);

    /// <summary> Кисть для фона масштабной линейки </summary>
    private static Brush m_scale_bk_brush = Brushes.PaleGoldenrod;

    /// <summary> Кэш буфер </summary>
    private readonly FrameBuffer m_frame_buffer;

    /// <summary>
    /// Window point where a drag began; set by SetMouseStartPoint and subtracted from each later
    /// mouse position in OnMapLBtnMouseMove.
    /// </summary>
    private Point m_mouse_move_start;
    /// <summary>
    /// Offset at which the back buffer is blitted while dragging. It is nonzero only between a
    /// mouse move and RedrawMapOnMouseUp, which turns it into a new map center and resets it to
    /// zero.
    /// </summary>
    private Point m_curr_draw_pos;

    /// <summary> Можно ли перемещать карту </summary>
    public bool MapMoveable;

    /// <summary>
    /// Built around m_frame_buffer in the constructor, so the track points it draws land in the
    /// same back buffer as the tiles.
    /// </summary>
    private readonly MapPainter m_map_painter;
    /// <summary>
    /// Reads map blocks from the local cache; the same instance is handed to the loading pool.
    /// </summary>
    private readonly MapLoader m_map_loader;

    /// <summary>
    /// Chosen once in the constructor from Headers.MapNetSource and passed to the loading pool;
    /// DrawMapDefault informs it of every view change through OnMapChange.
    /// </summary>
    private readonly IMapNetLoader _mapNetLoader;

    /// <summary>
    /// Background pool that fetches missing blocks and reports each one through OnTaskPoolLoad;
    /// Free sets it to null.
    /// </summary>
    private MapLoadingPool m_map_loading_pool;

    /// <summary>
    /// Control that receives the map; it is also used to measure text widths and to marshal calls
    /// to its thread.
    /// </summary>
    private Control m_map_wnd;
    /// <summary>
    /// Consulted by the Zoom setter for the current mouse mode.
    /// </summary>
    private MainForm m_main_form;

    /// <summary>
    /// Гугл дает возможность загружать карты из интернета,
    /// чаще всего это нужно в первый раз для заполнения кэша.
    /// </summary>
    private static bool m_net_access_permission = false;

    /// <summary> Нужно ли загружать карты с интернета </summary>
    private bool m_load_maps_from_network;

    /// <summary> Изображение, которое выводится вместо карт при загрузке из интернета. </summary>
    private Bitmap m_trying_load_from_network_bitmap;

    /// <summary>
    /// Pen for the current track; its width is reset to CurrentTrackWidth before every draw, and
    /// SetTrackColor replaces the whole pen.
    /// </summary>
    private Pen m_tracks_pen;
                                
    /// <summary>
    /// Pen for the tail line through a tracked device's stored positions.
    /// </summary>
    private static Pen m_real_time_tail_pen = new Pen(Brushes.Green, 4);
    
    /// <summary>
    /// Dashed pen laid over track segments whose two ends share a non-default status; its brush is
    /// replaced per segment.
    /// </summary>
    private readonly Pen m_lost_tracks_pen;

    /// <summary> Информация о карте </summary>
    public struct MapInfo
    {
      /// <summary> Координаты центра карты в WGS84 </summary>
      public WGS84Point wgs_map_center;

      /// <summary> Координаты центра карты в меркаторе </summary>
      public MercatorPoint mrc_map_center;

      /// <summary> Информация о квадрате, в котором находится центр карты </summary>
      public MapCenterBlockInfo center_block;

      /// <summary> Размер окна </summary>
      public Point w_size;

      /// <summary> Текущий zoom, от 0 до 20 </summary>
      public int zoom_level;

      /// <summary> Предыдущий zoom, от 0 до 20 </summary>
      public int last_zoom_level;

      /// <summary> Границы видимой на экране области в WGS84 </summary>
      public WGS84MapSize wgs_size;

      /// <summary>
      /// True when zoom, WGS84 center and both visible-area corners match; window size, Mercator
      /// center, center block and last zoom are ignored.
      /// </summary>
      public bool CompareOnlyVPData(MapInfo m)
      {
        if (zoom_level == m.zoom_level && wgs_map_center == m.wgs_map_center &&
            wgs_size.left_bottom == m.wgs_size.left_bottom &&
            wgs_size.right_top == m.wgs_size.right_top)
          return true;
        return false;
      }
    };

    /// <summary>
    /// The single mutable view state; every conversion and drawing routine reads it, so its fields
    /// must be set by SetMapCenter and the draw pass before conversions give valid results.
    /// </summary>
    private MapInfo M;
    #region Finalize/Free

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="mapWindow"> Контрол в который будет происходить вывод карты. </param>
    public GMap(MainForm mainForm, Control mapWindow)
    {
      // Both arguments are required; a null one throws before any field is set.
      if (mainForm == null)
        throw new ArgumentNullException("mainForm");
      if (mapWindow == null)
        throw new ArgumentNullException("mapWindow");

      m_main_form = mainForm;
      m_map_wnd = mapWindow;
      // -1 marks that no zoom has been chosen yet, so the first real assignment through the Zoom
      // setter is never skipped as unchanged.
      M.zoom_level = M.last_zoom_level = -1;

      // The buffer is created first because MapPainter is constructed around it.
      m_frame_buffer = new FrameBuffer();
      m_map_painter = new MapPainter(m_frame_buffer);
      m_map_loader = new MapLoader();

      // Picks the network loader from the configured source; there are four cases.
      switch (Headers.MapNetSource)
      {
        case MapSource.Source0: _mapNetLoader = new MapNetLoaderG();
          break;
        case MapSource.Source1: _mapNetLoader = new MapNetLoaderY();
          break;
        case MapSource.Source2: _mapNetLoader = new MapNetLoaderOpenStreet();
          break;
        case MapSource.Source3: _mapNetLoader = new MapNetLoaderGHybrid();
          break;
      }

      m_mouse_move_start = new Point();
      m_curr_draw_pos = new Point();

      // The LoadMapsFromNetwork setter calls _mapNetLoader.Abort when given false, so the loader
      // has to exist before this line runs.
      LoadMapsFromNetwork = false;
      MapMoveable = false;
      _alwaysUpdateMapCache = false;

      // Default track pen: round anchor at the start and an arrow at the end of the drawn curve.
      m_tracks_pen = new Pen(trackColorDefault);
      m_tracks_pen.StartCap = LineCap.RoundAnchor;
      m_tracks_pen.EndCap = LineCap.ArrowAnchor;
      
      m_lost_tracks_pen = new Pen(Color.Yellow);
      // GDI+ scales dash pattern values by the pen width, so with width 2 this gives 20-pixel
      // dashes and 30-pixel gaps.
      m_lost_tracks_pen.DashPattern = new float[] { trackWidthDefault, 15 };
      m_lost_tracks_pen.Width = 2;

      // Ruler pen is 3 pixels wide; ruler vertices are drawn as dots of twice that width.
      m_ruler_pen = new Pen(Color.Green);
      m_ruler_pen.Width = 3;
      m_ruler_point_brush = Brushes.Red;

      // _zonePointPen's color is overwritten for every zone in _DrawZone; the dashed end-line pen
      // keeps the red color.
      _zonePointColor = Color.Red;
      _zonePointPen = new Pen(_zonePointColor, 2f);
      _zoneEndLinePen = new Pen(_zonePointColor, 2f);
      _zoneEndLinePen.DashStyle = DashStyle.Dash;

      // Placeholder image drawn into a block while it is being fetched from the network.
      m_trying_load_from_network_bitmap = Resources.loading;

      // The pool gets both the cache loader and the network loader, and reports each finished
      // block through OnTaskPoolLoad.
      m_map_loading_pool = new MapLoadingPool(m_map_loader, _mapNetLoader);
      m_map_loading_pool.TaskPoolLoadCallback = OnTaskPoolLoad;
    }


    /// <summary>
    /// Деструктор
    /// </summary>
    ~GMap()
    {
      // The finalizer routes to Free, which releases the pool and the placeholder bitmap.
      Free();                                    
    }

    /// <summary>
    /// Выполнить освобождение неуправляемых ресурсов
    /// </summary>
    public void Free()
    {
      // Each released field is set to null, so a second call to Free skips what was already
      // released.
      if (m_map_loading_pool != null)
      {
        m_map_loading_pool.Free();
        m_map_loading_pool = null;
      }

      if (m_trying_load_from_network_bitmap != null)
      {
        m_trying_load_from_network_bitmap.Dispose();
        m_trying_load_from_network_bitmap = null;
      }
    }
    #endregion

    #region Net

    /// <summary>
    /// The backing field is static, so the permission is shared by every GMap instance; setting it
    /// redraws at once so network requests start or stop with the new value.
    /// </summary>
    public bool NetAccessPermission
    {
      get { return m_net_access_permission; }
      set
      {
        m_net_access_permission = value;
        RedrawMap();
      }
    }

    /// <summary>
    /// Blocks are queued for download only when this flag and NetAccessPermission are both true.
    /// </summary>
    public bool LoadMapsFromNetwork
    {
      get
      {
        bool result;
        lock (m_sync)
        {
          result = m_load_maps_from_network;
        }
        return result;
      }
      set
      {
        lock (m_sync)
        {
          m_load_maps_from_network = value;
          // Switching network loading off also aborts work already under way in the network
          // loader, inside the same lock.
          if (!value)
            _mapNetLoader.Abort();
        }
      }
    }
    #endregion

    /// <summary>
    /// Выполняет перерисовку области графики указанной пользовательским событием.
    /// </summary>
    /// <param name="e"></param>
    public void DrawFromBackBuffer(PaintEventArgs e)
    {
      // Only the buffer moves with the drag offset; the top-level object and the scale bar are
      // drawn straight onto the paint graphics, so they stay fixed and are not part of the image
      // SaveBackBufferToFile writes.
      m_frame_buffer.DrawBufferToGraphics(e.Graphics, m_curr_draw_pos);

      if (CurrentTopLevelDrawObject != null)
        CurrentTopLevelDrawObject.DrawOnMap(e.Graphics);

      DrawScale(e.Graphics);
    }

    /// <summary>
    /// Measures the ground distance covered by 10 mm of screen near the bottom-left corner by
    /// converting both line ends to WGS84; if either end lies outside the map the bar is not drawn.
    /// </summary>
    private void DrawScale(Graphics gfx)
    {
      int scaleWidth = Util.MmToPixels(10);

      // The 1 cm line starts at x = 15 and sits 30 pixels above the bottom edge of the window.
      Point p1 = new Point(15, M.w_size.Y - 30);
      Point p2 = new Point(15 + scaleWidth, M.w_size.Y - 30);
      WGS84Point pt1 = WindowPointToWGS84Point(p1);
      WGS84Point pt2 = WindowPointToWGS84Point(p2);
      if (pt1.IsNaN || pt2.IsNaN)
        return;
      // The result is labelled in meters below.
      double distance = MapUtil.CalcDistance(pt1, pt2);

      string one_cm = "1 " + Language.Translate("CentimeterShort");
      // A fresh NumberFormatInfo with a space as group separator, so a distance of 12345.6 prints
      // as "12 346" followed by the translated meter word (N0 rounds to whole meters).
      var numfmt = new System.Globalization.NumberFormatInfo();
      numfmt.NumberGroupSeparator = " ";
      string widthmetr = string.Format(numfmt, "{0:N0} {1}", distance, Language.Translate("Meter"));
      // Background width is the label width plus 5, but never narrower than the 1 cm line itself.
      int fixedWidth = Util.GetStringWidth(widthmetr, m_map_wnd, m_scale_font) + 5;

      if (fixedWidth < scaleWidth)
        fixedWidth = scaleWidth;

      // Anti-aliasing is switched on only for the rounded background: a left half-circle, a middle
      // rectangle and a right half-circle, each 40 pixels high; the old mode is restored before
      // the text and ticks.
      SmoothingMode savedSmoothingMode = gfx.SmoothingMode;
      gfx.SmoothingMode = SmoothingMode.AntiAlias;
      gfx.FillPie(m_scale_bk_brush, p1.X - 10, p1.Y - 20, 40, 40, 90, 180);
      gfx.DrawArc(m_scale_border_pen, p1.X - 10, p1.Y - 20, 40, 40, 90, 180);

      // The right arc's box starts at p1.X + fixedWidth - 35 with diameter 40, so its center is at
      // p1.X + fixedWidth - 15, the same x where the top and bottom border lines end.
      gfx.FillRectangle(m_scale_bk_brush, p1.X + 9, p1.Y - 20, fixedWidth - 23, 40);
      gfx.DrawLine(m_scale_border_pen, p1.X + 10, p1.Y - 20, p1.X + fixedWidth - 15, p1.Y - 20);
      gfx.DrawLine(m_scale_border_pen, p1.X + 10, p1.Y + 20, p1.X + fixedWidth - 15, p1.Y + 20);

      gfx.FillPie(m_scale_bk_brush, p1.X + fixedWidth - 35, p1.Y - 20, 40, 40, 270, 180);
      gfx.DrawArc(m_scale_border_pen, p1.X + fixedWidth - 35, p1.Y - 20, 40, 40, 270, 180);
      gfx.SmoothingMode = savedSmoothingMode;

      // "1 cm" is written above the line, short ticks mark both ends, and the distance label goes
      // below.
      gfx.DrawString(one_cm, m_scale_font, m_scale_pen.Brush, p1.X, p1.Y - 16);
      gfx.DrawLine(m_scale_pen, new Point(p1.X + 1, p1.Y - 5), new Point(p1.X + 1, p1.Y + 1));
      gfx.DrawLine(m_scale_pen, p1, p2);
      gfx.DrawLine(m_scale_pen, new Point(p2.X - 1, p2.Y - 5), new Point(p2.X - 1, p2.Y + 1));

      gfx.DrawString(widthmetr, m_scale_font, m_scale_pen.Brush, p1.X, p1.Y + 2);
    }

    /// <summary> Устанавливает точку начала движения мыши. </summary>
    public bool SetMouseStartPoint(MouseEventArgs e)
    {
      // A drag may not begin on a point that has no WGS84 position; false is returned and the
      // start point is left unchanged.
      if (WindowPointToWGS84Point(e.X, e.Y).IsNaN)
        return false;
      m_mouse_move_start.X = e.X;
      m_mouse_move_start.Y = e.Y;
      return true;
    }

    /// <summary> Сравнивает координаты указанной точки с координатами начальной точки. </summary>
    public bool CompareMouseStartPoint(MouseEventArgs e)
    {
      // Lets a caller tell a click from a drag by checking whether the release point equals the
      // start point.
      return (m_mouse_move_start.X == e.X && m_mouse_move_start.Y == e.Y);
    }

    /// <summary>
    /// Обрабатывает события, связанные с перемещением указателя мыши по карте
    /// </summary>
    /// <param name="e"></param>
    public void OnMapLBtnMouseMove(MouseEventArgs e)
    {
      // The buffer is not redrawn during a drag; only the offset changes and the old image is
      // blitted shifted.
      m_curr_draw_pos.X = e.X - m_mouse_move_start.X;
      m_curr_draw_pos.Y = e.Y - m_mouse_move_start.Y;

      // last_zoom_level is made equal to the current zoom, so LastZoom reports no zoom change
      // while dragging.
      M.last_zoom_level = M.zoom_level;

      Refresh();
    }

    /// <summary>
    /// Обновляет отображаемую карту в соответствии с координатами и курсором мыши.
    /// </summary>
    public void RedrawMapOnMouseUp()
    {
      // At zoom 0 and 1 the map is not movable: the drag offset is discarded and the window
      // repainted at its original place.
      if (!MapMoveable)
      {
        m_curr_draw_pos.X = m_curr_draw_pos.Y = 0;
        Refresh();
        return;
      }

      MercatorPoint mrc_pt;
      // New center = old center minus drag offset, since one Mercator pixel is one window pixel at
      // the current zoom; dragging 100 pixels right moves the center 100 pixels left, so the
      // content follows the cursor.
      mrc_pt.x = M.mrc_map_center.x - m_curr_draw_pos.X;
      mrc_pt.y = M.mrc_map_center.y - m_curr_draw_pos.Y;
      // Reset before JumpToMercator triggers a redraw, so the freshly drawn buffer is not blitted
      // with the old offset.
      m_curr_draw_pos.X = m_curr_draw_pos.Y = 0;

      JumpToMercator(mrc_pt, true);
    }

    /// <summary>
    /// Outlines the edges of the world: the left edge for column 0, top edge for row 0, right edge
    /// for the last column and bottom edge for the last row (mrc_bl_max is count minus one).
    /// </summary>
    private void DrawMapBorderLines(MercatorPoint mrc_bl_n, Point w_pos, int mrc_bl_max)
    {
      if (mrc_bl_n.x == 0)
        m_frame_buffer.DrawBorderLine(w_pos.X, w_pos.Y, w_pos.X, w_pos.Y + MapConst.MapBlockSize);
      if (mrc_bl_n.y == 0)
        m_frame_buffer.DrawBorderLine(w_pos.X, w_pos.Y, w_pos.X + MapConst.MapBlockSize, w_pos.Y);
      if (mrc_bl_n.x == mrc_bl_max)
        m_frame_buffer.DrawBorderLine(w_pos.X + MapConst.MapBlockSize, w_pos.Y, w_pos.X + MapConst.MapBlockSize, w_pos.Y + MapConst.MapBlockSize);
      if (mrc_bl_n.y == mrc_bl_max)
        m_frame_buffer.DrawBorderLine(w_pos.X, w_pos.Y + MapConst.MapBlockSize, w_pos.X + MapConst.MapBlockSize,
                                      w_pos.Y + MapConst.MapBlockSize);
    }

    /// <summary>
    /// Выводит карту из кэша.
    /// </summary>
    /// <param name="mrc_bl_n"> Позиция квадрата карты в сетке шахматного порядка. </param>
    /// <param name="w_pos"> Позиция квадрата карты в окне для вывода. </param>
    private void DrawMapBlockFromCache(MercatorPoint mrc_bl_n, Point w_pos)
    {
      // A block whose top-left corner lies more than one block left of or above the window, or
      // beyond its width or height, cannot be visible and is skipped.
      if (w_pos.X < -MapConst.MapBlockSize || w_pos.Y < -MapConst.MapBlockSize || w_pos.X > M.w_size.X ||
          w_pos.Y > M.w_size.Y)
        return;

      // Valid block indices run from 0 to count - 1; rings reaching past the world's edge produce
      // indices outside that range, which are skipped.
      int mrc_bl_max = MapUtil.GetMapBlockCount(M.zoom_level) - 1;
      if (mrc_bl_n.x < 0 || mrc_bl_n.y < 0 || mrc_bl_n.x > mrc_bl_max ||
          mrc_bl_n.y > mrc_bl_max)
        return;

      // The using block disposes the returned bitmap right after it is copied into the buffer.
      using (Bitmap bmp = m_map_loader.GetMapBlockBitmap(mrc_bl_n, M.zoom_level))
      {
        m_frame_buffer.DrawImage(bmp, w_pos);
      }
      DrawMapBorderLines(mrc_bl_n, w_pos, mrc_bl_max);
    }

    /// <summary>
    /// Выводит заглушку в квадрат отсутствующей в кэше карты,
    /// и отдает запрос на ее загрузку из сети в пул потоков загрузки.
    /// </summary>
    /// <param name="mrc_bl_n"> Позиция квадрата карты в сетке шахматного порядка. </param>
    /// <param name="w_pos"> Позиция квадрата карты в окне для вывода. </param>
    private void DrawMapBlockFromNetwork(MercatorPoint mrc_bl_n, Point w_pos)
    {
      // Normally cached blocks need no download; _alwaysUpdateMapCache, set by
      // ReloadMapFromNetwork, forces every visible block to be fetched again.
      if (!_alwaysUpdateMapCache && m_map_loader.MapBlockExistInCache(mrc_bl_n, M.zoom_level))
        return; // он уже загружен в кэше, повторная загрузка карты из сети не требуется

      if (w_pos.X < -MapConst.MapBlockSize || w_pos.Y < -MapConst.MapBlockSize || w_pos.X > M.w_size.X ||
          w_pos.Y > M.w_size.Y)
        return;

      int mrc_bl_max = MapUtil.GetMapBlockCount(M.zoom_level) - 1;
      if (mrc_bl_n.x < 0 || mrc_bl_n.y < 0 || mrc_bl_n.x > mrc_bl_max ||
          mrc_bl_n.y > mrc_bl_max)
        return;

      // The placeholder covers the block, including a cached image drawn earlier in the same pass
      // when a reload is forced.
      m_frame_buffer.DrawImage(m_trying_load_from_network_bitmap, w_pos);

      // The task carries the window position and zoom; OnTaskPoolLoad draws the result only if the
      // zoom still matches, and SetMapCenter shifts queued positions when the map moves.
      m_map_loading_pool.AddTaskItem(new task_pool_item(w_pos, mrc_bl_n, M.zoom_level));

      DrawMapBorderLines(mrc_bl_n, w_pos, mrc_bl_max);
    }

    /// <summary>
    /// Прорисовывает целую карту мира.
    /// </summary>
    private void DrawMapOnZoom0_1()
    {
      // The whole world fits in the window at these zooms, so it is centered: with a map size of
      // 512 in an 800-pixel-wide window, x_start is (800 - 512) / 2 = 144.
      int map_size = MapUtil.GetMapSize(M.zoom_level);
      Point w_pos = new Point();
      int x_start = (M.w_size.X - map_size) / 2;
      int y_start = (M.w_size.Y - map_size) / 2;
      MercatorPoint mrc_bl_n = new MercatorPoint();
      // Here mrc_bl_max holds the block count rather than the last index, which is why both loops
      // use less-than.
      int mrc_bl_max = MapUtil.GetMapBlockCount(M.zoom_level);

      for (mrc_bl_n.y = 0; mrc_bl_n.y < mrc_bl_max; mrc_bl_n.y++)
      {
        w_pos.Y = y_start + mrc_bl_n.y * MapConst.MapBlockSize;
        for (mrc_bl_n.x = 0; mrc_bl_n.x < mrc_bl_max; mrc_bl_n.x++)
        {
          w_pos.X = x_start + mrc_bl_n.x * MapConst.MapBlockSize;

          DrawMapBlockFromCache(mrc_bl_n, w_pos);

          // Each block is checked for download right after its cached image is drawn, but only
          // when both network flags are on.
          if (LoadMapsFromNetwork && m_net_access_permission)
            DrawMapBlockFromNetwork(mrc_bl_n, w_pos);
        }
      }
      // A forced reload lasts for one drawing pass.
      _alwaysUpdateMapCache = false;

      // This path calls Refresh itself; RedrawMap calls it again afterwards.
      Refresh();
    }


    /// <summary>
    /// Выполняет отрисовку карт
    /// </summary>
    private void DrawMapDefault()
    {
      // The center block is placed so that the map center falls at the window center: in an
      // 800x600 window, a center 100,40 pixels into its block puts the block's corner at 300,260.
      M.center_block.w_pos.X = M.w_size.X / 2 - M.center_block.mrc_bl_center_pt.x;
      M.center_block.w_pos.Y = M.w_size.Y / 2 - M.center_block.mrc_bl_center_pt.y;

      Point w_pos = M.center_block.w_pos;

      // Rings needed to cover the window: blocks to the left of the center block (w_pos.X / size +
      // 1) or to the right ((width - w_pos.X) / size), the larger of the two, and the same
      // vertically; with 256-pixel blocks and the example above, 300 / 256 + 1 = 2 and 500 / 256 =
      // 1, so 2 rings.
      int width_blocks = Math.Max(w_pos.X / MapConst.MapBlockSize + 1, (M.w_size.X - w_pos.X) / MapConst.MapBlockSize);
      int height_blocks = Math.Max(w_pos.Y / MapConst.MapBlockSize + 1, (M.w_size.Y - w_pos.Y) / MapConst.MapBlockSize);
      int block_from_center_count = Math.Max(width_blocks, height_blocks);

      // The visible bounds are computed before OnMapChange so the loader sees the updated
      // wgs_size; M is passed by reference, so any change the loader makes to it affects the
      // drawing below.
      CalculateWGS84MapSize(block_from_center_count);
      _mapNetLoader.OnMapChange(ref M);

      // A working copy of the center block indices, walked outward ring by ring.
      MercatorPoint mrc_bl_n = M.center_block.mrc_bl_n;
      DrawMapBlockFromCache(mrc_bl_n, w_pos); //рисуем центральный квадрат


      /*
       * Отрисовываем в направлении правый-нижний,
       * для этого на каждом уровне слоя отрисовываем
       * два вертикальных слоя по два квадрата и
       * два горизонтальных слоя по три квадрата.
       * 
       */
      int cnt = 1;
      // Each pass steps one block up-left, then walks right, down, left and up cnt - 1 blocks
      // each, ending at the ring's top-left corner; for the first ring cnt = 3, giving the 8
      // blocks around the center, and cnt grows by 2 per ring.
      for (int i = 0; i < block_from_center_count; ++i)
      {
        cnt += 2;
        mrc_bl_n.x--;
        mrc_bl_n.y--;
        w_pos.X -= MapConst.MapBlockSize;
        w_pos.Y -= MapConst.MapBlockSize;
        for (int j = 1; j < cnt; ++j)
        {
          w_pos.X += MapConst.MapBlockSize;
          mrc_bl_n.x++;
          DrawMapBlockFromCache(mrc_bl_n, w_pos);
        }
        for (int j = 1; j < cnt; ++j)
        {
          w_pos.Y += MapConst.MapBlockSize;
          mrc_bl_n.y++;
          DrawMapBlockFromCache(mrc_bl_n, w_pos);
        }
        for (int j = 1; j < cnt; ++j)
        {
          w_pos.X -= MapConst.MapBlockSize;
          mrc_bl_n.x--;
          DrawMapBlockFromCache(mrc_bl_n, w_pos);
        }
        for (int j = 1; j < cnt; ++j)
        {
          w_pos.Y -= MapConst.MapBlockSize;
          mrc_bl_n.y--;
          DrawMapBlockFromCache(mrc_bl_n, w_pos);
        }
      } /* for (int i = 0; i < block_from_center_count; ++i) */

      // A second, identical ring walk runs only for network requests, after all cached blocks are
      // on screen, so downloads are queued from the center outward.
      if (LoadMapsFromNetwork &&
          m_net_access_permission)
      {
        w_pos = M.center_block.w_pos;
        mrc_bl_n = M.center_block.mrc_bl_n;

        DrawMapBlockFromNetwork(mrc_bl_n, w_pos); //уровень центрального квадрата

        cnt = 1;
        for (int i = 0; i < block_from_center_count; i++)
        {
          cnt += 2;
          mrc_bl_n.x--;
          mrc_bl_n.y--;
          w_pos.X -= MapConst.MapBlockSize;
          w_pos.Y -= MapConst.MapBlockSize;
          for (int j = 1; j < cnt; j++)
          {
            w_pos.X += MapConst.MapBlockSize;
            mrc_bl_n.x++;

            DrawMapBlockFromNetwork(mrc_bl_n, w_pos);
          }
          for (int j = 1; j < cnt; j++)
          {
            w_pos.Y += MapConst.MapBlockSize;
            mrc_bl_n.y++;

            DrawMapBlockFromNetwork(mrc_bl_n, w_pos);
          }
          for (int j = 1; j < cnt; j++)
          {
            w_pos.X -= MapConst.MapBlockSize;
            mrc_bl_n.x--;

            DrawMapBlockFromNetwork(mrc_bl_n, w_pos);
          }
          for (int j = 1; j < cnt; j++)
          {
            w_pos.Y -= MapConst.MapBlockSize;
            mrc_bl_n.y--;

            DrawMapBlockFromNetwork(mrc_bl_n, w_pos);
          }
        }
      }

      // Overlays come after the tiles so they lie on top; the edited zone is drawn last so it
      // stays above the other zones and the ruler.
      DrawCurrentTrack();
      DrawUR03TrackingObjects();
      DrawZones();
      DrawRuler();
      DrawEditedZone();

      // A forced reload covers one drawing pass only.
      _alwaysUpdateMapCache = false;
    }


    private void DrawZones()
    {
      // Zones are hidden below TrackViewMinZoomLevel.
      if (Zoom < OptForm.Settings.TrackViewMinZoomLevel)
        return;

      var zoneList = GlobalZoneHelper.zoneHelper.CurrentZoneList;
      foreach (Zone zone in zoneList)
      {
        // The edited zone is found by reference and skipped here because DrawEditedZone draws it
        // later, above the others.
        if ((object)zone == (object)GlobalZoneHelper.zoneHelper.EditedZone)
          continue;

        if (!zone.Visible)
          continue;
        
        // Disabled zones are drawn grey with their disabled brush.
        _DrawZone(zone, zone.Enabled ? ZoneDrawType.Normal : ZoneDrawType.Disabled);
      }
    }

    private void DrawEditedZone()
    {
      if (Zoom < OptForm.Settings.TrackViewMinZoomLevel)
        return;

      Zone editedZone = GlobalZoneHelper.zoneHelper.EditedZone;
      if (editedZone == null)
        return;
      _DrawZone(editedZone, ZoneDrawType.Edited);
    }
    
    private enum ZoneDrawType
    {
      Normal,
      Edited,
      Disabled
    }
    
    /// <summary>
    /// Works in window coordinates from zone.WindowPoints; a zone without them draws nothing.
    /// </summary>
    private void _DrawZone(Zone zone, ZoneDrawType drawType)
    {
      var wpoints = zone.WindowPoints;
      if (wpoints == null)
        return;
      
      // The shared pen's color is set per zone; ZonePointPen returns this same pen, so callers see
      // the color of the last zone drawn.
      switch (drawType)
      {
        case ZoneDrawType.Normal:
          _zonePointPen.Color = zone.BrushColor;
          break;
        case ZoneDrawType.Edited:
          _zonePointPen.Color = _zonePointColor;
          break;
        case ZoneDrawType.Disabled:
          _zonePointPen.Color = Color.Gray;
          break;
      }

      // если точка одна
      if (wpoints.Count == 1)
      {
        // A single point becomes a dot of three times the pen width, 6 pixels with the width of 2
        // set in the constructor.
        m_frame_buffer.DrawPoint(_zonePointPen, wpoints[0], _zonePointPen.Width * 3);
        // SelectedPointIndex is used as an index into the edited zone's points; -1 means that nothing is
        // selected.
        if (drawType == ZoneDrawType.Edited && GlobalZoneHelper.zoneHelper.SelectedPointIndex != -1)
          m_frame_buffer.DrawPoint(_zonePointPen, wpoints[GlobalZoneHelper.zoneHelper.SelectedPointIndex], 10);
        return;
      }
      
      // Zones with two or more points are filled first, with DisabledBrush for disabled zones and
      // Brush otherwise, then outlined.
      Point[] points = wpoints.ToArray();
      
      if (drawType == ZoneDrawType.Disabled)
        m_frame_buffer.FillPolygon(zone.DisabledBrush, points);
      else
        m_frame_buffer.FillPolygon(zone.Brush, points);

      // For the edited zone, tension 0 makes the curve straight segments through the points
      // without closing them; the dashed segment closes the shape only with more than two points,
      // since with two the curve already joins them.
      if (drawType == ZoneDrawType.Edited)
      {
        // рисуем контур
        m_frame_buffer.DrawCurve(_zonePointPen, points, 0);
        // рисуем опорные точки
        for (int i = 0; i < points.Length; ++i)
          m_frame_buffer.DrawPoint(_zonePointPen, points[i], _zonePointPen.Width * 3);
        // рисуем пунктирную линию от последней до первой точки
        if (points.Length > 2)
          m_frame_buffer.DrawLine(_zoneEndLinePen, points[points.Length - 1], points[0]);
        // рисуем также последнюю точку полигона
        m_frame_buffer.DrawPoint(_zonePointPen, points[points.Length - 1], _zonePointPen.Width * 3);
      }
      else
        m_frame_buffer.DrawPolygon(_zonePointPen, points);
      
      // дополнительная подсветка выбранной точки
      if (drawType == ZoneDrawType.Edited && GlobalZoneHelper.zoneHelper.SelectedPointIndex != -1)
        m_frame_buffer.DrawPoint(_zonePointPen, points[GlobalZoneHelper.zoneHelper.SelectedPointIndex], 10);

      // выводим название зоны
      string zoneName = zone.Name;
      // The name label box is the text width minus 5, one font height tall, placed 5 pixels right
      // of and below the last point, and filled white behind the text.
      int namewidth = Util.GetStringWidth(zoneName, m_map_wnd, m_frame_buffer.Font) - 5;
      int pointHeight = m_frame_buffer.Font.Height;
      Point[] rect = new Point[4];
      rect[0] = points[points.Length - 1];
      rect[0].X += 5;
      rect[0].Y += 5;

      rect[1] = new Point(rect[0].X + namewidth, rect[0].Y);
      rect[2] = new Point(rect[1].X, rect[1].Y + pointHeight);
      rect[3] = new Point(rect[0].X, rect[0].Y + pointHeight);
      m_frame_buffer.FillPolygon(Brushes.White, rect);
      m_frame_buffer.DrawText(zoneName, _zonePointPen.Brush, rect[0]);
    }

    /// <summary>
    /// Three cases: no track draws only the IPC-selected point, a single point gets a stop marker,
    /// and two or more get the curve, direction triangles and start and stop markers.
    /// </summary>
    private void DrawCurrentTrack()
    {
      if (Zoom < OptForm.Settings.TrackViewMinZoomLevel)
        return;

      track_elements_t track = TrackHelper.GetTrack(true);
      if (track == null || track.wpoints.GetCount() == 0)
      {
        DrawIPCSelectedTrackPoint();
        return;
      }

      if (track.wpoints.GetCount() == 1)
      {
        DrawStopPoint(track.wpoints.GetPoint(0));
        DrawSelectedTrackPoint();
        DrawIPCSelectedTrackPoint();
        return;
      }

      // The pen width follows the zoom through CurrentTrackWidth before each draw.
      m_tracks_pen.Width = CurrentTrackWidth;
      // Curve smoothness comes from the TrackTension setting.
      m_frame_buffer.DrawCurve(m_tracks_pen, track.wpoints.GetWindowPointArray(), OptForm.Settings.TrackTension);
      DrawTrackDirectionTriangles(track);
      DrawStartPoint(track.wpoints.GetPoint(0));
      DrawStopPoint(track.wpoints.GetLastPoint());
      DrawSelectedTrackPoint();
      DrawIPCSelectedTrackPoint();
    }

    /// <summary>
    /// The loop starts at i = 2, so the segment from point 0 to point 1 gets no triangle; each
    /// triangle sits at its segment's start point p0, points toward p1 and takes p0's status color.
    /// </summary>
    private void DrawTrackDirectionTriangles(track_elements_t track)
    {
      if (Zoom < OptForm.Settings.TrackDirectionMinZoomLevel)
        return;

      Point[] triangle = new Point[3];

      for (int i = 2; i < track.wpoints.GetCount(); ++i)
      {
        Point p0 = track.wpoints.GetPoint(i - 1);
        wpoint_info_t p0_info = track.wpoints.GetPointInfo(i - 1);
        Point p1 = track.wpoints.GetPoint(i);
        wpoint_info_t p1_info = track.wpoints.GetPointInfo(i);

        CreateDirectionTriangle(ref triangle, p0, p1);

        m_frame_buffer.FillPolygon(p0_info.get_status_brush(), triangle);
        m_frame_buffer.DrawPoint(p0_info.get_status_brush(), p0, CurrentTrackWidth);

        // When both ends share a non-default status, the dashed pen in that status color is laid
        // over the segment.
        if (p0_info.get_status() != (WPOINT_STATUS.DEFAULT) &&
            p0_info.get_status() == p1_info.get_status())
        {
          m_lost_tracks_pen.Brush = p0_info.get_status_brush();
          m_frame_buffer.DrawLine(m_lost_tracks_pen, p0, p1);
        }
      }
    }

    /// <summary>
    /// Draws a marker for the selected track point and a three-line callout box above and to the
    /// left of it.
    /// </summary>
    private void DrawSelectedTrackPoint()
    {
      map_point_t selectedPoint = TrackHelper.GetSelectedPoint();
      if (selectedPoint == null)
        return;
      Point wpt = selectedPoint.window_point;

      int offset = 10;
      m_frame_buffer.DrawPoint(Brushes.Red, wpt, offset);
      m_frame_buffer.DrawPointBorder(Pens.White, wpt, offset);

      string name = TrackHelper.CurrentDeviceName;
      string time = selectedPoint.gps_data.utc_time.ToLocalTime().ToString("dd MMMM yyyy, HH:mm:ss");
      // Speed is the length of the east, north and up components times 3.6, which converts meters
      // per second to km/h: 10 m/s prints as 36.00.
      string speed = string.Format("{0}: {1:F2} {2}", Language.Translate("TravelingSpeed"),
                                   (Math.Sqrt(selectedPoint.gps_data.speed_east*selectedPoint.gps_data.speed_east +
                                              selectedPoint.gps_data.speed_north*selectedPoint.gps_data.speed_north +
                                              selectedPoint.gps_data.speed_upward*selectedPoint.gps_data.speed_upward)*
                                    3.6), Language.Translate("Speed_km/h"));

      int width = Math.Max(Util.GetStringWidth(name, m_map_wnd, m_frame_buffer.Font),
                           Util.GetStringWidth(time, m_map_wnd, m_frame_buffer.Font));
      width = Math.Max(width, Util.GetStringWidth(speed, m_map_wnd, m_frame_buffer.Font));
      // The box is as wide as the longest of the three lines and three font heights tall.
      int height = m_frame_buffer.Font.Height*3;

      // With offset 10 the box is moved left by its width plus 60 and up by its height plus 30
      // from the point.
      wpt.X -= (width + offset*6);
      wpt.Y -= (height + offset*3);

      Point[] rectanglePoints = new Point[4];
      rectanglePoints[0] = wpt;
      rectanglePoints[1] = wpt;
      rectanglePoints[1].X += width;
      rectanglePoints[2] = wpt;
      rectanglePoints[2].X += width;
      rectanglePoints[2].Y += height;
      rectanglePoints[3] = wpt;
      rectanglePoints[3].Y += height;

      m_frame_buffer.FillPolygon(m_scale_bk_brush, rectanglePoints);
      m_frame_buffer.DrawPolygon(m_scale_border_pen, rectanglePoints);

      // The leader runs from the box's right edge, halfway down the first text line, across to the
      // point's x, then down to 6 pixels above the point's center.
      Point[] arrowPoints = new Point[3];
      arrowPoints[0] = new Point(wpt.X + width, wpt.Y + m_frame_buffer.Font.Height/2);
      arrowPoints[1] = new Point(selectedPoint.window_point.X, wpt.Y + m_frame_buffer.Font.Height/2);
      arrowPoints[2] = new Point(selectedPoint.window_point.X, selectedPoint.window_point.Y - offset/2 - 1);
      m_frame_buffer.DrawLines(m_scale_border_pen, arrowPoints);

      int indent = 2;
      m_frame_buffer.DrawText(name, Brushes.Black, wpt.X + indent, wpt.Y);
      m_frame_buffer.DrawText(time, Brushes.Black, wpt.X + indent, wpt.Y + m_frame_buffer.Font.Height);
      m_frame_buffer.DrawText(speed, Brushes.Black, wpt.X + indent, wpt.Y + m_frame_buffer.Font.Height*2);
    }

    private void DrawIPCSelectedTrackPoint()
    {
      map_point_t ipcSelectedPoint = TrackHelper.GetIPCSelectedPoint();
      if (ipcSelectedPoint == null)
        return;
      // The painter draws into the same buffer, so this marker lands with the rest of the
      // overlays.
      m_map_painter.TrackDrawIPCPoint(ipcSelectedPoint.window_point);
    }

    private void DrawStartPoint(Point p)
    {
      // The translated start label is drawn at the point, with a green dot of diameter 8 and the
      // painter's default point marker.
      m_frame_buffer.DrawText(string.Format("[{0}]", Language.Translate("Start")), Brushes.Green, p);
      m_frame_buffer.DrawPoint(Brushes.Green, p, 8);
      m_map_painter.TrackDrawDefPoint(p);
    }

    private void DrawStopPoint(Point p)
    {
      // Same layout as DrawStartPoint, in red with the stop label.
      m_frame_buffer.DrawText(string.Format("[{0}]", Language.Translate("Stop")), Brushes.Red, p);
      m_frame_buffer.DrawPoint(Brushes.Red, p, 8);
      m_map_painter.TrackDrawDefPoint(p);
    }


    /// <summary>
    /// Создаёт треугольник со сторонами параллельными линии трэка указанную геопараметрами point0 и point1
    /// Вершины треугольника указаны в локальных координатах (центр first point)
    /// Длина треугольника равна длине линии.
    /// </summary>
    /// <param name="triangle"> Выходной параметр </param>
    /// <param name="point0"> Геопараметры первой точки </param>
    /// <param name="point1"> Геопараметры второй точки </param>
    /// <param name="length"> Длина треугольника </param>
    /// <param name="base_div_two"> Половина основания треугольника </param>
    private void CreateDirectionTriangle(ref Point[] triangle, Point point0,
                                         Point point1, int length, int base_div_two)
    {
      // The first two vertices are the segment direction turned by plus and minus 90 degrees and
      // scaled to base_div_two, the third is the direction scaled to length, all offset to point0:
      // p0 (0,0), p1 (10,0), half base 4 and length 12 give (0,4), (0,-4) and (12,0).
      triangle[0].X = point0.Y - point1.Y;
      triangle[0].Y = point1.X - point0.X;
      SetVectorSize(ref triangle[0], base_div_two);
      triangle[0].X += point0.X;
      triangle[0].Y += point0.Y;

      triangle[1].X = point1.Y - point0.Y;
      triangle[1].Y = point0.X - point1.X;
      SetVectorSize(ref triangle[1], base_div_two);
      triangle[1].X += point0.X;
      triangle[1].Y += point0.Y;

      triangle[2].X = point1.X - point0.X;
      triangle[2].Y = point1.Y - point0.Y;
      SetVectorSize(ref triangle[2], length);
      triangle[2].X += point0.X;
      triangle[2].Y += point0.Y;
    }

    private void CreateDirectionTriangle(ref Point[] triangle, Point point0,
                                         Point point1)
    {
      // Half base is the track width divided by 1.5 and truncated, and the length is three times
      // that: width 6 gives half base 4 and length 12.
      int p = (int) (CurrentTrackWidth/1.5);
      CreateDirectionTriangle(ref triangle, point0, point1, p*3, p);
    }

    /// <summary> Задаёт длинну отрывка. </summary>
    public static void SetVectorSize(ref Point p, int size)
    {
      // Scales the vector to the given length and truncates to whole pixels: (3,4) with size 10
      // becomes (6,8); a zero vector stays zero, so coincident points produce a collapsed
      // triangle.
      double len = Math.Sqrt(p.X*p.X + p.Y*p.Y);
      double k = 0;
      if (len != 0)
        k = size/len;
      p.X = (int) (p.X*k);
      p.Y = (int) (p.Y*k);
    }


    /// <summary>
    /// Ruler pen and vertex brush, set in the constructor.
    /// </summary>
    private Pen m_ruler_pen;
    private readonly Brush m_ruler_point_brush;

    private readonly Color _zonePointColor;
    private Pen _zonePointPen;
    private readonly Pen _zoneEndLinePen;
    
    private void DrawRuler()
    {
      // Null ruler points draw nothing, one point draws a dot, and more points draw straight
      // segments (tension 0), a dot at each vertex and a distance label.
      List<Point> rulerWPoints = RulerHelper.GetWindowPoints();
      if (rulerWPoints == null)
        return;
      
      if (rulerWPoints.Count == 1)
      {
        m_frame_buffer.DrawPoint(m_ruler_point_brush, rulerWPoints[0], m_ruler_pen.Width * 2);
        return;
      }
      Point[] points = rulerWPoints.ToArray();
      m_frame_buffer.DrawCurve(m_ruler_pen, points, 0);
      for (int i = 0; i < points.Length; ++i)
        m_frame_buffer.DrawPoint(m_ruler_point_brush, points[i], m_ruler_pen.Width * 2);

      RulerHelper.GetDistance();
      Point dp = rulerWPoints[rulerWPoints.Count - 1];
      // The label sits 6 pixels, twice the pen width, right of and below the last ruler point.
      dp.X += (int)m_ruler_pen.Width * 2;
      dp.Y += (int)m_ruler_pen.Width * 2;
            
      string distanceText = Language.Translate("Distance") + ": " + Util.MetersToCorrectString(RulerHelper.GetDistance());
      int namewidth = Util.GetStringWidth(distanceText, m_map_wnd, m_frame_buffer.Font) - 5;
      int pointHeight = m_frame_buffer.Font.Height;
      Point[] rect = new Point[4];
      rect[0] = dp;
      rect[1] = new Point(rect[0].X + namewidth, rect[0].Y);
      rect[2] = new Point(rect[1].X, rect[1].Y + pointHeight);
      rect[3] = new Point(rect[0].X, rect[0].Y + pointHeight);
      // The label background uses the ruler pen's green brush, with white text on it.
      m_frame_buffer.FillPolygon(m_ruler_pen.Brush, rect);
      m_frame_buffer.DrawText(distanceText, Brushes.White, rect[0]);
    }

    /// <summary>
    /// Tracked devices are hidden below TrackViewMinZoomLevel; null items are skipped and the
    /// selected device is drawn last so it lies above the rest.
    /// </summary>
    private void DrawUR03TrackingObjects()
    {
      if (Zoom < OptForm.Settings.TrackViewMinZoomLevel)
        return;

      ListBox.ObjectCollection deviceList = Ur03TrackingHelper.get_device_list();
      if (deviceList == null || deviceList.Count == 0)
        return;

      MultilistItem selectedDevice = Ur03TrackingHelper.get_selected_device();

      foreach (MultilistItem item in deviceList)
      {
        if (item == null)
          continue;
        if ((object)item == (object)selectedDevice)
          continue;
        DrawUR03TrackingItem(item, false);
      }
      if (selectedDevice != null)
        DrawUR03TrackingItem(selectedDevice, true);
    }

    private void DrawUR03TrackingItem(MultilistItem item, bool selected)
    {
      // item.data must hold an Ur03Device, or the cast throws; devices with no stored positions
      // draw nothing.
      Ur03Device device = (Ur03Device)item.data;
      if (device == null || device.LastPositionList == null || device.LastPositionList.Count == 0)
        return;
                  
      // The tail line needs the setting on and at least two stored positions.
      if (OptForm.Settings.RealTimeTrackShowTailLine && device.LastPositionList.Count > 1)
      {
        Point[] tailLine = new Point[device.LastPositionList.Count];
        for (int i = 0; i < tailLine.Length; ++i)
          tailLine[i] = Program.MF.Map.WGS84PointToWindowPoint(
                          device.LastPositionList[i].latitude, 
                          device.LastPositionList[i].longitude);

        m_frame_buffer.DrawLines(m_real_time_tail_pen, tailLine);
      }

      // Index 0 is drawn as the device's current position: it gets the full marker, the arrow and
      // the info box, and its speed and time fill the box.
      var lastPoint = device.LastPositionList[0];
      
      // Positions are painted from the last index back to 0, so the current marker ends up on top
      // of the older ones.
      for (int i = device.LastPositionList.Count - 1; i >= 0; i--)
      {
        Point pos = Program.MF.Map.WGS84PointToWindowPoint(device.LastPositionList[i].latitude,
                                                           device.LastPositionList[i].longitude);
        Point tpos = pos;

        // The current marker is 30 pixels across; older markers shrink from this size.
        int circleOffset = 30;

        if (i == 0)
        {
          m_frame_buffer.DrawPoint(Brushes.Red, pos, circleOffset);

          // The marker gets the configured change color only when a digital sensor bit differs
          // between positions 0 and 1 and AlwaysChangeColorCarWhenChangeSensor is on; otherwise it
          // is yellow for the selected device and white for others.
          bool changed = false;
          if (device.LastPositionList.Count > 1)
          {
            var p1 = device.LastPositionList[0];
            var p2 = device.LastPositionList[1];
            changed = p1.digital_sensor1_bit() != p2.digital_sensor1_bit() || p1.digital_sensor2_bit() != p2.digital_sensor2_bit();
          }
          changed &= OptForm.Settings.AlwaysChangeColorCarWhenChangeSensor;
          // The change color is read from the ChangedColorCar setting as an ARGB value.
          var brushChanged = new SolidBrush(Color.FromArgb(OptForm.Settings.ChangedColorCar)); 
          m_frame_buffer.DrawPoint(changed ? (Brush)brushChanged : (selected ? Brushes.Yellow : Brushes.White), pos, circleOffset - 2);

          // Only the east and north components count here, giving ground speed.
          float speed =
            (float)
            (Math.Sqrt(
              device.LastPositionList[i].speed_east*device.LastPositionList[i].speed_east +
              device.LastPositionList[i].speed_north*device.LastPositionList[i].speed_north));

          // 1.3888888 m/s is 5 km/h (5 / 3.6), so the arrow is drawn only above that speed; the
          // direction point mirrors north because window y grows downward, and
          // CreateDirectionTriangle rescales it to length 15 and half base 5, so only its
          // direction matters.
          if (speed >= 1.3888888f)
          {
            Point direction = new Point(pos.X + (int) (device.LastPositionList[i].speed_east*100),
                                        pos.Y - (int) (device.LastPositionList[i].speed_north*100));
            Point[] triangle = new Point[3];
            CreateDirectionTriangle(ref triangle, pos, direction, circleOffset/2, 5);
            m_frame_buffer.FillPolygon(Brushes.Red, triangle);
          }
          // A red dot of diameter 8 marks the exact position inside the ring.
          m_frame_buffer.DrawPoint(Brushes.Red, pos, circleOffset - 22);
        }
        else
        {
          // Older positions shrink by one pixel per index down to 6, and their brightness falls by
          // 10 per index from 255 down to 100: index 5 gives diameter 25, fill 215 and rim 165.
          int offset = circleOffset - i;
          if (offset < 6)
            offset = 6;

          int brightness = 255 - (i - 1)*10;
          if (brightness < 100)
            brightness = 100;

          int darkness = brightness - 50;

          // The one shared brush is recolored for each ring: the darker rim first, then the
          // lighter fill 2 pixels smaller.
          m_real_time_track_brush.Color = Color.FromArgb(darkness, darkness, darkness);
          m_frame_buffer.DrawPoint(m_real_time_track_brush, pos, offset);
          m_real_time_track_brush.Color = Color.FromArgb(brightness, brightness, brightness);
          m_frame_buffer.DrawPoint(m_real_time_track_brush, pos, offset - 2);

          // The inner dark dot appears only while the diameter exceeds 22, that is for indices
          // below 8.
          if (offset > 22)
          {
            m_real_time_track_brush.Color = Color.FromArgb(darkness, darkness, darkness);
            m_frame_buffer.DrawPoint(m_real_time_track_brush, pos, offset - 22);
          }
        }


        // draw device info - name, imei, time
        if (i == 0 && m_frame_buffer.IsVisiblePoint(pos))
        {
          // The main form's checkbox picks the four-line box (name, time, speed, IMEI); unchecked
          // shows the name only.
          bool smalldata = Program.MF.UR03ShowingInfoNearDevice.Checked;

          // The box is shifted right and down by 60 pixels for the four-line layout and by 24 for
          // the name-only one.
          double strShift = circleOffset*(smalldata ? 2.0 : 0.8);
          tpos.X += (int) strShift;
          tpos.Y += (int) strShift;

          string name = String.Empty;
          string time = String.Empty;
          string speed = String.Format("{0}: {1:F2} {2}", Language.Translate("TravelingSpeed"),
                                       (Math.Sqrt(lastPoint.speed_east*lastPoint.speed_east +
                                                  lastPoint.speed_north*lastPoint.speed_north +
                                                  lastPoint.speed_upward*lastPoint.speed_upward)*3.6),
                                       Language.Translate("Speed_km/h"));
          // If formatting the time throws ArgumentException, a bracketed translated placeholder is
          // shown instead.
          try
          {
            time = lastPoint.utc_time.ToLocalTime().ToString("dd MMMM yyyy, HH:mm:ss");
          }
          catch (ArgumentException)
          {
            time = String.Format("[{0}]", Language.Translate("DateAndTimeAreIncorrect"));
          }

          string imei = String.Format("IMEI: {0}", device.Imei);

          name = device.Name;
          // Widths are measured text widths minus 8; the four-line box uses the wider of name and
          // speed, the name-only box uses the name.
          int namewidth = Util.GetStringWidth(name, m_map_wnd, m_frame_buffer.Font) - 8;
          int speedwidth = Util.GetStringWidth(speed, m_map_wnd, m_frame_buffer.Font) - 8;
          int width = smalldata ? Math.Max(namewidth, speedwidth) : namewidth;
          int height = m_frame_buffer.Font.Height*(smalldata ? 4 : 1);

          Point[] rectanglePoints = new Point[4];
          rectanglePoints[0] = tpos;
          rectanglePoints[1] = tpos;
          rectanglePoints[1].X += width;
          rectanglePoints[2] = tpos;
          rectanglePoints[2].X += width;
          rectanglePoints[2].Y += height;
          rectanglePoints[3] = tpos;
          rectanglePoints[3].Y += height;

          m_frame_buffer.FillPolygon(m_scale_bk_brush, rectanglePoints);
          m_frame_buffer.DrawPolygon(m_scale_border_pen, rectanglePoints);

          // The leader goes from just outside the current marker's edge (half the diameter plus 1)
          // across to 15 pixels into the box, then down to its top.
          Point[] arrowPoints = new Point[3];
          arrowPoints[0] = new Point(pos.X + circleOffset/2 + 1, pos.Y);
          arrowPoints[1] = new Point(tpos.X + 15, pos.Y);
          arrowPoints[2] = new Point(tpos.X + 15, tpos.Y);
          m_frame_buffer.DrawLines(m_scale_border_pen, arrowPoints);

          const int indent = 2;
          m_frame_buffer.DrawText(name, Brushes.Blue, new Point(tpos.X + indent, tpos.Y));

          if (smalldata)
          {
            m_frame_buffer.DrawLine(m_scale_border_pen, new Point(tpos.X, tpos.Y + m_frame_buffer.Font.Height),
                                    new Point(tpos.X + width, tpos.Y + m_frame_buffer.Font.Height));

            m_frame_buffer.DrawText(time, Brushes.Black, new Point(tpos.X + indent, tpos.Y + m_frame_buffer.Font.Height));
            m_frame_buffer.DrawText(speed, Brushes.Black,
                                    new Point(tpos.X + indent, tpos.Y + m_frame_buffer.Font.Height*2));
            m_frame_buffer.DrawText(imei, Brushes.Black,
                                    new Point(tpos.X + indent, tpos.Y + m_frame_buffer.Font.Height*3));
          }
        }
      }
    }


    /// <summary>
    /// Перерисовывает карту в случае если буфер присоединен к окну,
    /// либо из буфера в окно если буфер присоединен к графике.
    /// </summary>
    public void Refresh()
    {
      // A call from a thread other than the window's is re-posted with BeginInvoke and returns at
      // once; the repaint then happens on the window's thread.
      if (m_map_wnd.InvokeRequired)
      {
        m_map_wnd.BeginInvoke((RefreshDelegate) Refresh);
      }
      else
      {
        // Control.Refresh invalidates and repaints the control at once.
        m_map_wnd.Refresh();
      }
    }

    private delegate void RefreshDelegate();

    private delegate void RedrawMapDelegate();

    /// <summary>
    /// Обновляет отображаемую на карте информацию в соотвествии с текущими параметрами карты.
    /// </summary>
    /// <remarks>
    /// <para> Используется при каждом перемещении и увеличении карты. </para>
    /// <para> Не вызавает прерисовку окна. </para>
    /// </remarks>
    public void RedrawMap()
    {
      // Like Refresh, a call from another thread is queued with BeginInvoke and runs later on the
      // window's thread.
      if (m_map_wnd.InvokeRequired)
      {
        m_map_wnd.BeginInvoke((RedrawMapDelegate) RedrawMap);
      }
      else
      {
        m_frame_buffer.ClearFrame();

        // Zoom 0 and 1 draw the whole world and lock dragging; every other value, including -1
        // before a zoom is set, takes the ring-based path and allows dragging.
        switch (M.zoom_level)
        {
          case 0:
          case 1:
            MapMoveable = false;
            DrawMapOnZoom0_1();
            break;
          default:
            MapMoveable = true;
            DrawMapDefault();
            break;
        }

        Refresh();
      }
    }


    /// <summary> Получить текущую ширину и высоту окна. </summary>
    public Point GetMapWindowSize()
    {
      return M.w_size;
    }

    /// <summary>  Получить центр окна для перемещения в него карты </summary>
    public Point GetMapWindowCenter()
    {
      return new Point(M.w_size.X / 2, M.w_size.Y / 2);
    }

    /// <summary> Получить текущий центр карты в геопараметрах </summary>
    public WGS84Point WGS84MapCenter
    {
      get { return M.wgs_map_center; }
    }

    /// <summary> Задать объэкт меркатора в качестве центра карты. </summary>
    public void SetMapCenter(MercatorPoint mpt, int zoom)
    {
      // The center is clamped so that at most MapMoveBorderSize pixels of empty space show beyond
      // the world's edge: with an 800-pixel window and a border of 50, x stays between 350 and the
      // map size minus 351.
      int mrc_mpx_size = MapUtil.GetMapSize(zoom) - 1;
      int border_x = M.w_size.X / 2 - MapConst.MapMoveBorderSize;
      int border_y = M.w_size.Y / 2 - MapConst.MapMoveBorderSize;
      int mrc_mpx_maxX = mrc_mpx_size - border_x;
      int mrc_mpx_maxY = mrc_mpx_size - border_y;

      if (mpt.x < border_x)
        mpt.x = border_x;
      if (mpt.x > mrc_mpx_maxX)
        mpt.x = mrc_mpx_maxX;
      if (mpt.y < border_y)
        mpt.y = border_y;
      if (mpt.y > mrc_mpx_maxY)
        mpt.y = mrc_mpx_maxY;

      // A center that has no WGS84 position leaves the state unchanged.
      WGS84Point wgs_pt = MapUtil.MercatorPointToLatLon(mpt, zoom);
      if (wgs_pt.IsNaN)
        return;
      // Queued download tasks are shifted by the same distance so blocks arriving later land in
      // the right window position.
      int dist_x = M.mrc_map_center.x - mpt.x;
      int dist_y = M.mrc_map_center.y - mpt.y;
      m_map_loading_pool.CorrectItemsWindowPosition(dist_x, dist_y, zoom);

      // Stores the center in both systems and derives the center block index and the offset inside
      // that block, which DrawMapDefault uses to place the tiles.
      M.mrc_map_center = mpt;
      M.wgs_map_center = wgs_pt;

      M.center_block.mrc_bl_n = MapUtil.MapBlockFromMercatorPoint(M.mrc_map_center);
      M.center_block.mrc_bl_center_pt = MapUtil.PointInBlockFromMercatorPoint(M.mrc_map_center);
    }

    /// <summary> Задать WGS84Point в качестве центра карты. </summary>
    public void SetMapCenter(WGS84Point wgspt, int zoom)
    {
      // Splits the point into latitude and longitude.
      SetMapCenter(wgspt.latitude, wgspt.longitude, zoom);
    }

    /// <summary> Задать WGS84 координаты для центрирования карты. </summary>
    public void SetMapCenter(double lat, double lon, int zoom)
    {
      // Converts to Mercator pixels at the given zoom before clamping.
      SetMapCenter(MapUtil.LatLonToMercatorPoint(lat, lon, zoom), zoom);
    }

    /// <summary>
    /// Reads the control's size, clips the buffer to it and re-centers on the same WGS84 point, so
    /// the clamp in SetMapCenter is recomputed for the new size.
    /// </summary>
    public void UpdateMapWindowSize(bool redraw_map)
    {
      if (m_map_wnd == null)
        return;
      M.w_size.X = m_map_wnd.Width;
      M.w_size.Y = m_map_wnd.Height;
      m_frame_buffer.SetClip(M.w_size.X, M.w_size.Y);
      JumpToLatLon(M.wgs_map_center, redraw_map);
    }

    /// <summary> Перемещает карту по указанным координатам. </summary>
    public void JumpToLatLon(WGS84Point jump_to, bool redraw_map)
    {
      JumpToLatLon(jump_to.latitude, jump_to.longitude, redraw_map);
    }

    public void JumpToLatLon(double lat, double lon, bool redraw_map)
    {
      // Uses the current zoom; the redraw is optional so several changes can be made before one
      // repaint.
      SetMapCenter(lat, lon, Zoom);
      if (redraw_map)
        RedrawMap();
    }

    /// <summary>
    /// The Mercator point must be in pixels of the current zoom.
    /// </summary>
    public void JumpToMercator(MercatorPoint jump_to, bool redraw_map)
    {
      SetMapCenter(jump_to, Zoom);
      if (redraw_map)
        RedrawMap();
    }

    /// <summary>
    /// Рассчитывает границы видимой на экране области в WGS84
    /// </summary>
    private void CalculateWGS84MapSize(int bl_from_center_cnt)
    {
      // The bounds cover the whole ring area drawn by DrawMapDefault, not only the window.
      MercatorPoint mpt_left, mpt_right;
      mpt_left = new MercatorPoint();
      mpt_right = new MercatorPoint();

      // mrc_x and mrc_y below are the center block's top-left corner in Mercator pixels.
      int bl_from_center = bl_from_center_cnt*MapConst.MapBlockSize;
      int mrc_map_size = MapUtil.GetMapSize(M.zoom_level);

      // Mercator y grows southward, so left_bottom takes the lower edge of the farthest ring (plus
      // one block) and right_top takes its upper edge; each coordinate is clamped to between 0 and
      // the map size.
      int mrc_x = M.mrc_map_center.x - M.center_block.mrc_bl_center_pt.x;
      int mrc_y = M.mrc_map_center.y - M.center_block.mrc_bl_center_pt.y;

      mpt_left.x = mrc_x - bl_from_center;
      if (mpt_left.x < 0)
        mpt_left.x = 0;
      else if (mpt_left.x > mrc_map_size)
        mpt_left.x = mrc_map_size;
      mpt_left.y = mrc_y + MapConst.MapBlockSize + bl_from_center;
      if (mpt_left.y < 0)
        mpt_left.y = 0;
      else if (mpt_left.y > mrc_map_size)
        mpt_left.y = mrc_map_size;

      mpt_right.x = mrc_x + MapConst.MapBlockSize + bl_from_center;
      if (mpt_right.x < 0)
        mpt_right.x = 0;
      else if (mpt_right.x > mrc_map_size)
        mpt_right.x = mrc_map_size;
      mpt_right.y = mrc_y - bl_from_center;
      if (mpt_right.y < 0)
        mpt_right.y = 0;
      else if (mpt_right.y > mrc_map_size)
        mpt_right.y = mrc_map_size;

      // The clamped corners are converted to WGS84 at the current zoom.
      M.wgs_size.left_bottom = MapUtil.MercatorPointToLatLon(mpt_left, M.zoom_level);
      M.wgs_size.right_top = MapUtil.MercatorPointToLatLon(mpt_right, M.zoom_level);
    }

    public struct WGS84MapSize
    {
      public WGS84Point left_bottom;
      public WGS84Point right_top;
    };


    /// <summary> Перевод меркатора в точку окна. </summary>
    public Point MercatorPointToWindowPoint(MercatorPoint mrcpt)
    {
      // center_block.w_pos plus mrc_bl_center_pt is the window center, so the result is the window
      // center plus the point's distance from the map center; w_pos is set only in DrawMapDefault.
      int wndx = M.center_block.w_pos.X + mrcpt.x + M.center_block.mrc_bl_center_pt.x -
                 M.mrc_map_center.x;
      int wndy = M.center_block.w_pos.Y + mrcpt.y + M.center_block.mrc_bl_center_pt.y -
                 M.mrc_map_center.y;
      return new Point(wndx, wndy);
    }

    /// <summary> Перевод WGS84Point в точку окна </summary>
    public Point WGS84PointToWindowPoint(WGS84Point wgspt)
    {
      // WGS84 is first converted to Mercator pixels at the current zoom.
      MercatorPoint mrcpt = MapUtil.LatLonToMercatorPoint(wgspt, M.zoom_level);
      return MercatorPointToWindowPoint(mrcpt);
    }

    public Point WGS84PointToWindowPoint(double lat, double lon)
    {
      MercatorPoint mrcpt = MapUtil.LatLonToMercatorPoint(lat, lon, M.zoom_level);
      return MercatorPointToWindowPoint(mrcpt);
    }

    /// <summary> Перевод точки окна в WGS84Point </summary>
    public WGS84Point WindowPointToWGS84Point(Point wndpt)
    {
      // Unpacks the point into its two coordinates.
      return WindowPointToWGS84Point(wndpt.X, wndpt.Y);
    }

    public WGS84Point WindowPointToWGS84Point(int windowX, int windowY)
    {
      // The result can be NaN for window points outside the map; callers such as DrawScale and
      // SetMouseStartPoint check for that.
      MercatorPoint mctrPoint = WindowPointToMercatorPoint(windowX, windowY);
      return MapUtil.MercatorPointToLatLon(mctrPoint, M.zoom_level);
    }

    /// <summary> Перевод точки окна в меркатор </summary>
    public MercatorPoint WindowPointToMercatorPoint(Point wndpt)
    {
      return WindowPointToMercatorPoint(wndpt.X, wndpt.Y);
    }

    /// <summary>
    /// When the map is movable the window center maps to the Mercator center; at zoom 0 and 1 the
    /// Mercator point of latitude 0, longitude 0 is used as the window center, matching the
    /// centered layout of DrawMapOnZoom0_1.
    /// </summary>
    public MercatorPoint WindowPointToMercatorPoint(int windowX, int windowY)
    {
      if (MapMoveable)
      {
        return new MercatorPoint(
          M.mrc_map_center.x + windowX - M.w_size.X/2,
          M.mrc_map_center.y + windowY - M.w_size.Y/2);
      }
      else
      {
        MercatorPoint mercatorPoint = MapUtil.LatLonToMercatorPoint(0, 0, M.zoom_level);
        mercatorPoint.x += windowX - M.w_size.X/2;
        mercatorPoint.y += windowY - M.w_size.Y/2;
        return mercatorPoint;
      }
    }


    /// <summary> Получить или задать текущий масштаб карты. </summary>
    public int Zoom
    {
      get { return M.zoom_level; }
      set
      {
        // Assigning the current zoom does nothing, not even a redraw.
        if (M.zoom_level == value)
          return;

        // In zone editing, zooms below TrackViewMinZoomLevel are refused, since zones are not
        // drawn below that level.
        if (m_main_form.MapMouseMode == MainForm.MAP_MOUSE_MODE.ZONE_EDIT)
        {
          if (value < OptForm.Settings.TrackViewMinZoomLevel)
            return;
        }
        
        M.last_zoom_level = M.zoom_level;

        // The requested value is clamped to the range from MinMapZoom to MaxMapZoom.
        if (value < MapConst.MinMapZoom)
          M.zoom_level = MapConst.MinMapZoom;
        else
          M.zoom_level = value <= MapConst.MaxMapZoom ? value : MapConst.MaxMapZoom;

        // Below TrackDirectionMinZoomLevel the selected track points are reset.
        if (Zoom < OptForm.Settings.TrackDirectionMinZoomLevel)
          TrackHelper.ResetSelectedPoints(false);

        // Re-centers on the stored WGS84 center, which recomputes the Mercator center at the new
        // zoom, then redraws.
        JumpToLatLon(M.wgs_map_center, true);
      }
    }


    /// <summary> Получить предыдущий масштаб карты. </summary>
    public int LastZoom
    {
      get { return M.last_zoom_level; }
    }


    /// <summary>
    /// True while the pool still holds tasks.
    /// </summary>
    private bool TryMapIsLoading()
    {
      if (m_map_loading_pool.GetTaskCount() != 0)
        return true;
      return false;
    }

    /// <summary> Ожидает пока закончится задача в пуле. </summary>
    public void WaitMapLoading()
    {
      // Polls every 50 ms and pumps window messages meanwhile, so work posted with BeginInvoke can
      // run; returns once the pool has no tasks.
      while (true)
      {
        if (!TryMapIsLoading())
          break;
        Application.DoEvents();
        Thread.Sleep(50);
      }
    }

    /// <summary>
    /// Zoom and center stored by SaveCurrentZoomAndPosition.
    /// </summary>
    private int m_saved_zoom;
    private WGS84Point m_saved_map_center;

    /// <summary> Сохранить текущий зум и позицию карты. </summary>
    public void SaveCurrentZoomAndPosition()
    {
      m_saved_zoom = Zoom;
      m_saved_map_center = M.wgs_map_center;
    }

    /// <summary> Восстановить сохраненный зум и позицию карты. </summary>
    public void RestoreCurrentZoomAndPosition()
    {
      // The Zoom setter already redraws around the current center; the jump then moves to the
      // saved center, and it is the only move when the saved zoom equals the current one, since
      // the setter then returns early.
      Zoom = m_saved_zoom;
      JumpToLatLon(m_saved_map_center, true);
    }

    /// <summary>
    /// Blocks fetched for a zoom that is no longer current are dropped; the window is refreshed
    /// either way.
    /// </summary>
    private void OnTaskPoolLoad(task_pool_item pool_item, Image image)
    {
      if (pool_item.GetZoomLevel() == Zoom)
        m_frame_buffer.DrawImage(image, pool_item.GetPositionInWindow());
      Refresh();
    }


    /// <summary>
    /// The written image holds tiles and overlays but not the scale bar or the top-level object,
    /// which are drawn only at paint time.
    /// </summary>
    public void SaveBackBufferToFile(string filename, System.Drawing.Imaging.ImageFormat format)
    {
      m_frame_buffer.SaveBackBufferToFile(filename, format);
    }

    /// <summary>
    /// Optional object drawn straight onto the paint graphics after the buffer; null means none.
    /// </summary>
    public IMapDraw CurrentTopLevelDrawObject { get; set; }

    public Pen ZoneEndLinePen
    {
      get { return _zoneEndLinePen; }
    }

    public Pen ZonePointPen
    {
      get { return _zonePointPen; }
    }

    /// <summary>
    /// The next redraw re-downloads every visible block even if it is cached.
    /// </summary>
    public void ReloadMapFromNetwork()
    {
      _alwaysUpdateMapCache = true;
      RedrawMap();
    }
    
    /// <summary>
    /// Default track width, also used as the dash length of the lost-track pen.
    /// </summary>
    public const float trackWidthDefault = 10;

    /// <summary>
    /// Accepts widths from 0 to 100 inclusive and returns false otherwise; the new width shows on
    /// the next redraw.
    /// </summary>
    public bool SetTrackWidth(float width)
    { 
      if (width < 0 || width > 100)
        return false;
      _trackWidth = width;
      return true; 
    }

    public void SetTrackColor(Color color)
    {
      // Replaces the track pen with a new one of the given color; its width is set again before
      // each draw.
      m_tracks_pen = new Pen(color);
    }

    private float _trackWidth = trackWidthDefault;
    
    /// <summary>
    /// Scales the chosen width by zoom over MaxMapZoom with a minimum of 1: if MaxMapZoom were 20,
    /// width 10 at zoom 10 gives 5, and at zoom 1 it gives 1.
    /// </summary>
    private float CurrentTrackWidth
    {
      get
      {
        float d = Zoom/(float)MapConst.MaxMapZoom;
        float w = d*_trackWidth;
        if (w < 1.0f) w = 1.0f;
        return w; 
      }
    }
    
    /// <summary>
    /// Set by ReloadMapFromNetwork and cleared at the end of each drawing pass.
    /// </summary>
    private bool _alwaysUpdateMapCache;

    /// <summary>
    /// One reused brush whose color is changed for each ring of an older device position.
    /// </summary>
    private SolidBrush m_real_time_track_brush = new SolidBrush(Color.Black);
  }
}
