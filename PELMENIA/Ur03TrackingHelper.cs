/*
 * Manages the list of UR03 devices being tracked, which lives in the main form's
 * ur03tracking_multilist. Every list access goes through one shared lock. Adding a device loads
 * its last visible GPS point from the database, centres the map on it and shows the tracking panel
 * once the list is non-empty. Removing a device hides the panel when the list empties and redraws
 * the map. Each member returns harmlessly when the main form is absent, and jump_to_selected_point
 * moves itself onto the UI thread before touching the map.
 */
using System.Windows.Forms;
using System.Drawing;

using drarorio;

namespace PELMENIA
{
    public static class Ur03TrackingHelper
    {
        #region PUBLIC FUNCTIONS

            public static void Clear()
            {
                lock (_lockObject)
                {
                    if (Program.MF != null)
                        Program.MF.ur03tracking_multilist.Clear();
                }
            }

            /// <summary>
            /// Tracking is on whenever the list holds at least one item.
            /// </summary>
            public static bool tracking_mode_enabled()
            {
                lock (_lockObject)
                {
                    return (Program.MF != null && Program.MF.ur03tracking_multilist.ItemsCount != 0);
                }
            }

            /// <summary>
            /// item.data is cast to Ur03Device, so data of another type throws, while null data or
            /// an item already in the list adds nothing. The panel check runs either way and places
            /// the panel at the right edge of the map box once the list is non-empty.
            /// </summary>
            public static void device_add(MultilistItem item)
            {
                lock (_lockObject)
                    {
                    if ((item != null) && (Program.MF != null))
                    {
                        Ur03Device device_data = (Ur03Device)item.data;

                        if (!Program.MF.ur03tracking_multilist.Contains(item) && (device_data != null))
                        {
                            // The last visible point is loaded before JumpTo reads the first frame
                            // of the device's position list.
                            device_data.LastPositionList.AddGPSPoint(Db.Ur03DataBase.GetLastVisiblePoint(device_data.Imei));
                            Program.MF.ur03tracking_multilist.AddItem(item);
                            JumpTo(device_data);
                        }

                        if (!Program.MF.UR03TrackingPanel.Visible && tracking_mode_enabled())
                        {
                            Program.MF.UR03TrackingPanelSetLocation(new Point(Program.MF.MapPictureBox.Size.Width, 0));
                            Program.MF.UR03TrackingPanel.Visible = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Unlike device_add, this inserts at index and sets the map zoom to
            /// ZoomLevelOnTrackChange. It then jumps without the minimum-zoom adjustment.
            /// </summary>
            public static void device_insert(int index, MultilistItem item)
            {
                lock (_lockObject)
                {
                    if ((item != null) && (Program.MF != null))
                    {
                        Ur03Device device_data = (Ur03Device)item.data;

                        if (!Program.MF.ur03tracking_multilist.Contains(item) && (device_data != null))
                        {
                            device_data.LastPositionList.AddGPSPoint(Db.Ur03DataBase.GetLastVisiblePoint(device_data.Imei));
                            Program.MF.ur03tracking_multilist.InsertItem(index, item);
                            Program.MF.Map.Zoom = OptForm.Settings.ZoomLevelOnTrackChange;
                            JumpTo(device_data, false);
                        }

                        if (!Program.MF.UR03TrackingPanel.Visible && tracking_mode_enabled())
                        {
                            Program.MF.UR03TrackingPanelSetLocation(new Point(Program.MF.MapPictureBox.Size.Width, 0));
                            Program.MF.UR03TrackingPanel.Visible = true;
                        }
                    }
                }
            }

            private static void device_delete(MultilistItem item)
            {
                lock (_lockObject)
                {
                    if (Program.MF != null)
                    {
                        // Removing the last item hides the panel; the map is redrawn in every
                        // case.
                        Program.MF.ur03tracking_multilist.RemoveItem(item);
                        if (!tracking_mode_enabled()) Program.MF.UR03TrackingPanel.Visible = false;
                        Program.MF.Map.RedrawMap();
                    }
                }
            }

            public static void device_delete(Ur03Device device_data)
            {
                lock (_lockObject)
                {
                    if (Program.MF != null)
                    {
                        // Matches with ==. The loop stops after the first removal because the
                        // collection it enumerates has just changed.
                        foreach (MultilistItem item in Program.MF.ur03tracking_multilist.Items)
                        {
                            Ur03Device data = (Ur03Device)item.data;
                            if (data == device_data)
                            {
                                device_delete(item);
                                break;
                            }
                        }
                    }
                }
            }

            public static bool device_exist(Ur03Device device_data)
            {
                lock (_lockObject)
                {
                    if ((device_data != null) && (Program.MF != null))
                    {
                        foreach (MultilistItem item in Program.MF.ur03tracking_multilist.Items)
                        {
                            Ur03Device data = (Ur03Device)item.data;
                            if (device_data == data) return true;
                        }
                    }
                    return false;
                }
            }

            public static bool device_exist(MultilistItem item)
            {
                lock (_lockObject)
                {
                    // Returns false for a null item or null data. Otherwise it runs the same
                    // search as the device overload, since the nested lock is reentrant.
                    return ((item != null) && (item.data != null) &&
                            device_exist((Ur03Device)item.data));
                }
            }

            /// <summary>
            /// Returns -1 when the device is null, the main form is absent or no item matches.
            /// </summary>
            public static int device_index_of(Ur03Device device_data)
            {
                lock (_lockObject)
                {
                    if ((device_data != null) && (Program.MF != null))
                    {
                        for (int i = 0; i < Program.MF.ur03tracking_multilist.Items.Count; i++)
                        {
                            MultilistItem item = (MultilistItem)Program.MF.ur03tracking_multilist.Items[i];
                            Ur03Device data = (Ur03Device)item.data;
                            if ((data != null) && (device_data == data)) return i;
                        }
                    }
                    return -1;
                }
            }

            public static int device_index_of(MultilistItem item)
            {
                lock (_lockObject)
                {
                    return (item != null && item.data != null) ?
                        device_index_of((Ur03Device)item.data) : -1;
                }
            }

            /// <summary>
            /// Appends each tracked device's last visible point from the database; items with null
            /// data are skipped.
            /// </summary>
            public static void update_gps_data_from_db()
            {
                lock (_lockObject)
                {
                    if (Program.MF != null)
                    {
                        foreach (MultilistItem item in Program.MF.ur03tracking_multilist.Items)
                        {
                            Ur03Device device_data = (Ur03Device)item.data;
                            if (device_data != null)
                            {
                                device_data.LastPositionList.AddGPSPoint(Db.Ur03DataBase.GetLastVisiblePoint(device_data.Imei));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns null rather than an empty collection when nothing is tracked. The result is
            /// the list's own collection, and the lock covers only fetching it.
            /// </summary>
            public static ListBox.ObjectCollection get_device_list()
            {
                lock (_lockObject)
                {
                    return (Program.MF != null && tracking_mode_enabled()) ? Program.MF.ur03tracking_multilist.Items : null;
                }
            }

            public static MultilistItem get_selected_device()
            {
                lock (_lockObject)
                {
                    return (Program.MF != null && tracking_mode_enabled()) ? Program.MF.ur03tracking_multilist.SelectedItem : null;
                }
            }

            /// <summary>
            /// Off the UI thread it re-invokes itself synchronously on the main form, so the lock
            /// and map work run on the UI thread. Unless the over-device option is checked or force
            /// is set, it only redraws the map.
            /// </summary>
            public static void jump_to_selected_point(bool force)
            {
                if (Program.MF == null) return;

                if (Program.MF.InvokeRequired)
                    Program.MF.Invoke(new jump_to_selected_point_delegate(jump_to_selected_point), force);
                else
                {
                    lock (_lockObject)
                    {
                        if (Program.MF.UR03TrackingOverDevice.Checked || force)
                        {
                            if (Program.MF.ur03tracking_multilist.SelectedItem != null)
                            {
                                Ur03Device device_data = (Ur03Device)Program.MF.ur03tracking_multilist.SelectedItem.data;
                                JumpTo(device_data);
                            }
                        }
                        else
                            Program.MF.Map.RedrawMap();
                    }
                }
            }

        #endregion

        #region PRIVATE FUNCTIONS

            private static void JumpTo(Ur03Device device_data)
            {
                JumpTo(device_data, true);
            }

            /// <summary>
            /// Does nothing unless the position list has a first frame that reports a visible
            /// point. With changeZoomIfNeed, zoom is raised to TrackViewMinZoomLevel but never
            /// lowered: with a minimum of 12, zoom 9 becomes 12 and zoom 15 stays.
            /// </summary>
            private static void JumpTo(Ur03Device device_data, bool changeZoomIfNeed)
            {
                if ((device_data != null) && (device_data.LastPositionList != null) && 
                    (device_data.LastPositionList.Count > 0))
                {
                    gps_data_frame gps_frame = device_data.LastPositionList[0];
                    if (gps_frame.is_visible_point())
                    {
                        if (changeZoomIfNeed && Program.MF.Map.Zoom < OptForm.Settings.TrackViewMinZoomLevel)
                        {
                            Program.MF.Map.Zoom = OptForm.Settings.TrackViewMinZoomLevel;
                        }

                        Program.MF.Map.JumpToLatLon(gps_frame.latitude, gps_frame.longitude, true);
                    }
                }
            }

        #endregion

        #region PRIVATE DELEGATES

            private delegate void jump_to_selected_point_delegate(bool force);

        #endregion

        #region PRIVATE FIELDS

            /// <summary>
            /// Shared by all members. Monitor locks are reentrant, so members that call
            /// tracking_mode_enabled or device_exist while holding the lock do not block
            /// themselves.
            /// </summary>
            private static readonly object _lockObject = new object();

        #endregion
    }
}
