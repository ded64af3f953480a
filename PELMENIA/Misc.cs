/*
 * Small shared declarations: map source and point status enums, delegates for startup, tile-load
 * callbacks and zone edit mode toggling, and a struct pairing a window position with two Mercator
 * points.
 */
using System.Drawing;
using System.Windows.Forms;
using drarorio;

namespace PELMENIA
{
    internal delegate void StartUpFuncDelegate();

    /// <summary>
    /// Available map sources enumeration
    /// </summary>
    public enum MapSource
    {
        /// <summary>
        /// None is explicitly 0, so a default-initialized MapSource is None.
        /// </summary>
        None = 0,
        Source0,
        Source1,
        Source2,
        Source3,
        SourceEnd
    }

    /// <summary>
    /// Points work status
    /// </summary>
    public enum WPOINT_STATUS
    {
        DEFAULT,
        LOST_SATELLITES,
        SENSORS_CHANGE,
        POWER_OFF
    }

    public delegate void task_pool_load_callback( task_pool_item pool_item, Image image );
    public delegate void ZoneEditModeEventHandler( bool enabled );

    public struct MapCenterBlockInfo
    {
        public Point w_pos;
        public MercatorPoint mrc_bl_n;
        public MercatorPoint mrc_bl_center_pt;
    }
}
