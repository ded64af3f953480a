/*
 * Holds a pointer to a native gm_layer_version object and frees it through the IDisposable
 * pattern, calling Module1.mf and then Module1.delete on it.
 */
using System;

namespace drarorio
{
	public class gm_layer_version : System.IDisposable
	{
		private unsafe native.gm_layer_version_impl.gm_layer_version* m_layer_version;

		private unsafe void ReleaseOnDispose()
		{
			native.gm_layer_version_impl.gm_layer_version* layer_version = m_layer_version;
			if (layer_version != null)
			{
				Module1.mf(layer_version);
				Module1.delete((void*)layer_version);
			}
		}

		private unsafe void ReleaseOnFinalize()
		{
			native.gm_layer_version_impl.gm_layer_version* layer_version = m_layer_version;
			if (layer_version != null)
			{
				Module1.mf(layer_version);
				Module1.delete((void*)layer_version);
			}
		}

		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both branches run the same mf-then-delete sequence, so the native object is released
			// the same way whether disposing is true or false.
			if (disposing)
			{
				ReleaseOnDispose();
			}
			else
			{
				ReleaseOnFinalize();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize((object)this);
		}
	}
}
