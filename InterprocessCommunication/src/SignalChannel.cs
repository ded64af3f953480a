/*
 * Connects two processes through named global objects: a signal event, a free event and a shared
 * memory block sized to shared_memory_block_t. A sender writes a signal code and lat/lon/zoom into
 * the mapped block and sets the signal event. On the creating side, a background thread wakes,
 * copies the block into a reused signal_gps_data and calls the callback. open must run before
 * send_signal or wait_free, while exist needs no open. Release stops the thread, unmaps the block
 * and closes the handles.
 */
using System;
using System.Linq;
using System.Threading;

namespace InterprocessCommunication
{
    public class SignalChannel : IDisposable
    {
        private unsafe void* m_signal_event = null;
        private unsafe void* m_free_event = null;
        private unsafe void* m_file_mapping = null;
        private unsafe shared_memory_block_t* m_shared_memory_block_ptr = null;
        private Thread m_signal_thread = null;
        private string m_signal_event_name = null;
        private string m_free_event_name = null;
        private string m_file_mapping_name = null;
        private ipc_signal_callback m_signal_callback = null;
        private signal_gps_data m_signal_gps_data = null;

        public unsafe SignalChannel(string global_event_name)
        {
            string baseName = String.Format("{0}", global_event_name);

            m_signal_event_name = baseName;
            // All three names come from one base name, so both ends agree on them: for "app" they
            // are "app", "app_fe" and "app_fm".
            m_free_event_name = String.Format("{0}_fe", baseName);
            m_file_mapping_name = String.Format("{0}_fm", m_signal_event_name);
            m_signal_gps_data = new signal_gps_data();
        }

        public unsafe bool exist()
        {
            // Opens the event only to test whether it exists, so the handle is closed at once and
            // no state is kept.
            void* signal_event = NativeMethodsModule.OpenEvent(NativeMethodsModule.SYNCHRONIZE, false, m_signal_event_name);
            if (signal_event == null)
                return false;
            NativeMethodsModule.CloseHandle(signal_event);
            return true;
        }

        // With a callback this end creates the global objects and listens; without one it opens
        // those of the running instance to send to it.
        public unsafe void open(ipc_signal_callback signal_callback)
        {
            if (signal_callback != null)
            {
                // Passing false for manual reset makes both events auto-reset, so each SetEvent
                // releases a single wait and then the event clears itself.
                m_signal_event = NativeMethodsModule.CreateEvent(null, false, false, m_signal_event_name);
                m_free_event = NativeMethodsModule.CreateEvent(null, false, false, m_free_event_name);
                // The handle value -1 gives a mapping backed by the paging file rather than a disk
                // file, sized to exactly one shared_memory_block_t.
                m_file_mapping = NativeMethodsModule.CreateFileMapping((void*)-1, null, NativeMethodsModule.PAGE_READWRITE, 0, (uint)sizeof(shared_memory_block_t), m_file_mapping_name);
            }
            else
            {
                m_signal_event = NativeMethodsModule.OpenEvent(NativeMethodsModule.EVENT_ALL_ACCESS, false, m_signal_event_name);
                // Wait access only: Release on this end cannot set the free event of the creator.
                m_free_event = NativeMethodsModule.OpenEvent(NativeMethodsModule.SYNCHRONIZE, false, m_free_event_name);
                m_file_mapping = NativeMethodsModule.OpenFileMapping(NativeMethodsModule.FILE_MAP_ALL_ACCESS, false, m_file_mapping_name);
            }

            // A size of zero maps the whole mapping object.
            if (m_file_mapping != null)
                m_shared_memory_block_ptr = (shared_memory_block_t*)NativeMethodsModule.MapViewOfFile(m_file_mapping, NativeMethodsModule.FILE_MAP_ALL_ACCESS, 0, 0, UIntPtr.Zero);
            // If any object failed to open, Release closes the ones that did open before the
            // exception is thrown.
            if ((m_signal_event == null) || (m_free_event == null) || (m_shared_memory_block_ptr == null))
            {
                Release();
                throw new Exception("Невозможно открыть глобальные объекты");
            }

            if (signal_callback != null)
            {
                m_signal_callback = signal_callback;
                m_signal_thread = new Thread(signal_thread_proc);
                // Background, so the endless listener loop does not keep the process alive.
                m_signal_thread.IsBackground = true;
                m_signal_thread.Start();
            }
        }

        // The creator sets the free event in Release.
        public unsafe bool wait_free(int milliseconds)
        {
            // Casting to uint turns -1 into uint.MaxValue, which waits without a timeout.
            return NativeMethodsModule.WaitForSingleObject(m_free_event, (uint)milliseconds) == NativeMethodsModule.WAIT_OBJECT_0;
        }

        public unsafe void send_signal(uint signal, signal_gps_data gps_data)
        {
            if ((m_signal_event != null) && (m_shared_memory_block_ptr != null))
            {
                m_shared_memory_block_ptr->signal = (int)signal;

                // With no gps_data the fields are zeroed, so the listener never reads coordinates
                // left over from an earlier signal.
                if (gps_data != null)
                {
                    m_shared_memory_block_ptr->lat = gps_data.lat;
                    m_shared_memory_block_ptr->lon = gps_data.lon;
                    m_shared_memory_block_ptr->zoom = gps_data.zoom;
                }
                else
                {
                    m_shared_memory_block_ptr->lat = 0;
                    m_shared_memory_block_ptr->lon = 0;
                    m_shared_memory_block_ptr->zoom = 0;
                }

                // The event is set only after all fields are written, so the woken listener reads
                // a finished block.
                NativeMethodsModule.SetEvent(m_signal_event);
            }
            else
                throw new Exception("Невозможно послать сигнал, так как не производилось открытие глобальных объектов");
        }

        public void send_signal(uint signal)
        {
            send_signal(signal, null);
        }

        public unsafe void Release()
        {
            if (m_signal_thread != null)
            {
                // Setting the signal event wakes the thread from its endless wait, and the join is
                // bounded to 5000 ms.
                m_signal_thread.Abort();
                if (m_signal_event != null)
                    NativeMethodsModule.SetEvent(m_signal_event);
                m_signal_thread.Join(5000);
                m_signal_thread = null;
            }

            if (m_signal_callback != null)
                m_signal_callback = null;

            // The thread must be stopped before this point, because it reads through this pointer
            // after each wake-up.
            if (m_shared_memory_block_ptr != null)
            {
                NativeMethodsModule.UnmapViewOfFile(m_shared_memory_block_ptr);
                m_shared_memory_block_ptr = null;
            }

            if (m_file_mapping != null)
            {
                NativeMethodsModule.CloseHandle(m_file_mapping);
                m_file_mapping = null;
            }

            if (m_signal_event != null)
            {
                NativeMethodsModule.CloseHandle(m_signal_event);
                m_signal_event = null;
            }

            if (m_free_event != null)
            {
                // The event is auto-reset, so one set lets a single pending wait_free caller
                // return true.
                NativeMethodsModule.SetEvent(m_free_event);
                NativeMethodsModule.CloseHandle(m_free_event);
                m_free_event = null;
            }
        }

        private unsafe void signal_thread_proc()
        {
            try
            {
                while (true)
                {
                    // uint.MaxValue waits with no timeout, and the return value is not checked.
                    NativeMethodsModule.WaitForSingleObject(m_signal_event, uint.MaxValue);
                    if (m_signal_callback != null)
                    {
                        // The same signal_gps_data instance is filled and passed on every signal,
                        // so a callback sees its values change when the next signal arrives.
                        m_signal_gps_data.lat = m_shared_memory_block_ptr->lat;
                        m_signal_gps_data.lon = m_shared_memory_block_ptr->lon;
                        m_signal_gps_data.zoom = m_shared_memory_block_ptr->zoom;
                        // The signal is stored as int in shared memory and is turned back into
                        // ipc_signals through uint.
                        m_signal_callback((ipc_signals)(uint)m_shared_memory_block_ptr->signal, m_signal_gps_data);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
        }

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        protected virtual void Dispose(bool disposing)
        {
            // If disposing equals true, dispose all managed 
            // and unmanaged resources.
            if (disposing)
                Release();
        }
    }
}
