namespace InterprocessCommunication
{
    public enum ipc_signals : uint
    {
        gnc_foreground,
        gnc_quit,
        gnc_show_point
    }

    public class signal_gps_data
    {
        public double lat;
        public double lon;
        public ushort zoom;
    }

    // Runs on the listener thread of the instance that created the channel.
    public delegate void ipc_signal_callback(ipc_signals signal, signal_gps_data gps_data);

    /// <summary>
    /// One running instance creates the channel under a global name; later instances find it,
    /// connect, send it a signal and free their end.
    /// </summary>
    public class ipc
    {
        private SignalChannel m_channel;

        public ipc(string name)
        {
            m_channel = new SignalChannel(name);
        }

        public bool instance_exist()
        {
            return m_channel.exist();
        }

        public void instance_connect()
        {
            m_channel.open(null);
        }

        public void instance_create(ipc_signal_callback signal_callback)
        {
            m_channel.open(signal_callback);
        }

        public void send_signal(ipc_signals signal)
        {
            m_channel.send_signal((uint)signal);
        }

        public void send_signal(ipc_signals signal, signal_gps_data gps_data)
        {
            m_channel.send_signal((uint)signal, gps_data);
        }

        // True once the instance that created the channel has freed it, false after the timeout.
        public bool wait_for_exist_ipc_close(int milliseconds)
        {
            return m_channel.wait_free(milliseconds);
        }

        public void free()
        {
            m_channel.Release();
        }
    }
}
