/*
 * Draws two track-marker bitmaps into a FrameBuffer with white treated as transparent. Each marker
 * is placed at its own anchor relative to the given track point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using drarorio;
using PELMENIA.Properties;

namespace PELMENIA
{
  internal class MapPainter
  {
    FrameBuffer m_frame_buffer;
    readonly System.Drawing.Bitmap m_bmp_track_point_def = Resources.track_point_def;
    readonly System.Drawing.Bitmap m_bmp_track_point_ipc = Resources.track_point_ipc;
    public MapPainter( FrameBuffer frame_buffer )
    {
      m_frame_buffer = frame_buffer;
    }

    public void TrackDrawDefPoint( Point p )
    {
      // The default marker's bottom edge sits on the point and the marker is shifted 4 px to the
      // left, so the point lies at its foot.
      p.X -= 4;
      p.Y -= m_bmp_track_point_def.Height;
      m_frame_buffer.DrawImageTransparent( m_bmp_track_point_def, p );
    }

    public void TrackDrawIPCPoint( Point p )
    {
      // The IPC marker is centred on the point, offset by half its width and half its height.
      p.X -= m_bmp_track_point_ipc.Width / 2;
      p.Y -= m_bmp_track_point_ipc.Height / 2;      
      m_frame_buffer.DrawImageTransparent( m_bmp_track_point_ipc, p );
    }
  }
}
