/*
 * Keeps an off-screen bitmap, 512 pixels larger than the primary monitor in each dimension, with a
 * Graphics object that draws into it. Most drawing methods wrap a single GDI+ call in a lock on a
 * private object, so several threads can draw without interleaving calls. SetClip sets the map
 * rectangle, which serves both as the drawing clip and as the area SaveBackBufferToFile writes
 * out. ClearFrame fills the buffer with white and applies the current antialiasing setting.
 * DrawBufferToGraphics then copies the whole bitmap onto a target surface.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace PELMENIA
{
  public class FrameBuffer
  {
    private static readonly System.Drawing.Pen m_map_border_pen = System.Drawing.Pens.Blue;
    private readonly System.Drawing.Bitmap m_bmp_back_buff;
    private readonly System.Drawing.Graphics m_gfx;
    /// <summary>
    /// Static, so the Font setter changes the text font for every FrameBuffer instance, not only
    /// this one.
    /// </summary>
    private static Font m_def_font = new Font( "Tahoma", 10, FontStyle.Bold );
    private readonly object m_sync_object = new object();
    private Rectangle m_current_map_rect = new Rectangle();
    private ImageAttributes m_img_attr = new ImageAttributes();

    public FrameBuffer()
    {
      // The 512-pixel margin lets the map area exceed the screen size; the bitmap is allocated
      // once and never resized.
      m_bmp_back_buff = new System.Drawing.Bitmap( SystemInformation.PrimaryMonitorSize.Width + 512, SystemInformation.PrimaryMonitorSize.Height + 512 );
      m_gfx = System.Drawing.Graphics.FromImage( m_bmp_back_buff );
      m_gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
      m_gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

      // White is the colour key, so white pixels are skipped when drawing through m_img_attr in
      // DrawImageTransparent.
      m_img_attr.SetColorKey( Color.White, Color.White );
    }

    public bool AntiAliasing
    {
      get { return m_gfx.SmoothingMode == System.Drawing.Drawing2D.SmoothingMode.AntiAlias; }
      // Turning antialiasing off selects HighSpeed rather than None.
      set { m_gfx.SmoothingMode = value ? System.Drawing.Drawing2D.SmoothingMode.AntiAlias : System.Drawing.Drawing2D.SmoothingMode.HighSpeed; }
    }

    public System.Drawing.Font Font
    {
      get { return m_def_font; }
      set { m_def_font = value; }
    }

    public void DrawBufferToGraphics( Graphics gfx, Point curr_draw_pos )
    {
      gfx.DrawImage( m_bmp_back_buff, curr_draw_pos );
    }

    public void SaveBackBufferToFile( string filename, ImageFormat format )
    {
      // Only the rectangle from the last SetClip is saved; for example, SetClip(800, 600) produces
      // an 800×600 image taken from the top-left corner.
      using( Image bmp = m_bmp_back_buff.Clone( m_current_map_rect, m_bmp_back_buff.PixelFormat ) )
      {
        bmp.Save( filename, format );
      }
    }

    public void ClearFrame()
    {
      lock( m_sync_object )
      {
        // The setting is read again on every clear, so a change in options takes effect on the
        // next frame.
        AntiAliasing = OptForm.Settings.Antialiasing;
        m_gfx.Clear( Color.White );
      }
    }

    public System.Drawing.Bitmap GetBackBuffer()
    {
      // Returns the live bitmap rather than a copy, and drawing on it this way does not take
      // m_sync_object.
      return m_bmp_back_buff;
    }

    public void SetClip( int w, int h )
    {
      m_current_map_rect = new Rectangle( 0, 0, w, h );
      // Replace discards any earlier clip, so later drawing outside the w×h area is dropped.
      m_gfx.SetClip( new Region( m_current_map_rect ), System.Drawing.Drawing2D.CombineMode.Replace );
    }

    public bool IsVisiblePoint( Point p )
    {
      bool ret;
      lock( m_sync_object )
      {
        // IsVisible tests against the current clip, so this reports whether p lies inside the area
        // set by SetClip.
        ret = m_gfx.IsVisible( p );
      }
      return ret;
    }

    public void FillPolygon( Brush brush, Point[] points )
    {
      lock( m_sync_object )
      {
        m_gfx.FillPolygon( brush, points );
      }
    }

    public void DrawPolygon( Pen pen, Point[] points )
    {
      lock( m_sync_object )
      {
        m_gfx.DrawPolygon( pen, points );
      }
    }

    #region вывод картинок

    public void DrawImage( Image img, Point p )
    {
      lock( m_sync_object )
      {
        m_gfx.DrawImage( img, p.X, p.Y, img.Width, img.Height );
      }
    }

    public void DrawImage( Image img, int x, int y )
    {
      lock( m_sync_object )
      {
        m_gfx.DrawImage( img, x, y, img.Width, img.Height );
      }
    }

    public void DrawImageTransparent( Bitmap bmp, Point p )
    {
      lock( m_sync_object )
      {
        // Drawing through m_img_attr leaves white pixels of bmp transparent, so the frame
        // underneath shows through.
        m_gfx.DrawImage( bmp, new Rectangle( p, bmp.Size ), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, m_img_attr );
      }
    }

    #endregion   

    public void DrawBorderLine( int x0, int y0, int x1, int y1 )
    {
      lock( m_sync_object )
      {
        m_gfx.DrawLine( m_map_border_pen, x0, y0, x1, y1 );
      }
    }

    public void DrawLine( Pen pen, int x0, int y0, int x1, int y1 )
    {
      lock( m_sync_object )
      {
        m_gfx.DrawLine( pen, x0, y0, x1, y1 );
      }
    }

    public void DrawLine( Pen pen, Point p0, Point p1 )
    {
      lock( m_sync_object )
      {
        m_gfx.DrawLine( pen, p0, p1 );
      }
    }

    public void DrawLines( Pen pen, Point[] points )
    {
      lock( m_sync_object )
      {
        m_gfx.DrawLines( pen, points );
      }
    }

    #region методы рисования точек

    public void DrawPoint( Pen pen, Point p, float size )
    {
      lock( m_sync_object )
      {
        // Centres the disc on p: a size of 5 gives d2 = 2.5, so the disc spans p.X−2.5 to p.X+2.5.
        float d2 = size / 2f;
        // Only the pen's brush is used, so the pen width has no effect on the dot.
        m_gfx.FillEllipse( pen.Brush, p.X - d2, p.Y - d2, size, size );
      }
    }

    public void DrawPoint( Pen pen, Point p, int size )
    {
      lock( m_sync_object )
      {
        // Integer division: a size of 5 gives d2 = 2, so the disc spans p.X−2 to p.X+3, half a
        // pixel off centre.
        int d2 = size / 2;
        m_gfx.FillEllipse( pen.Brush, p.X - d2, p.Y - d2, size, size );
      }
    }

    public void DrawPoint( Brush brush, Point p, float size )
    {
      lock( m_sync_object )
      {
        float d2 = size / 2f;
        m_gfx.FillEllipse( brush, p.X - d2, p.Y - d2, size, size );
      }
    }

    public void DrawPoint( Brush brush, Point p, int size )
    {
      lock( m_sync_object )
      {
        int d2 = size / 2;
        m_gfx.FillEllipse( brush, p.X - d2, p.Y - d2, size, size );
      }
    }
    
    public void DrawPointBorder( Pen pen, Point p, float size )
    {
      lock( m_sync_object )
      {
        float d2 = size / 2f;
        // Outline counterpart of DrawPoint, with the same centring; it uses the pen itself, so the
        // pen width applies here.
        m_gfx.DrawEllipse( pen, p.X - d2, p.Y - d2, size, size );
      }
    }

    public void DrawPointBorder( Pen pen, Point p, int size )
    {
      lock( m_sync_object )
      {
        int d2 = size / 2;
        m_gfx.DrawEllipse( pen, p.X - d2, p.Y - d2, size, size );
      }
    }

    #endregion

    #region методы рисования текста

    public void DrawText( string s, Brush brush, Point p )
    {
      lock( m_sync_object )
      {
        // Uses the shared static font that the Font property sets.
        m_gfx.DrawString( s, m_def_font, brush, p );
      }
    }

    public void DrawText( string s, Brush brush, int x, int y )
    {
      DrawText( s, brush, new Point( x, y ) );
    }

    #endregion

    public void DrawCurve( Pen pen, Point[] points, float tension )
    {
      lock( m_sync_object )
      {        
        // Cardinal spline through the points; a tension of 0 gives straight segments.
        m_gfx.DrawCurve( pen, points, tension );
      }
    }

  }
}
