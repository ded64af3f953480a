/*
 * Holds a pointer to a native cverify object and frees it through the IDisposable pattern:
 * Dispose() calls Dispose(true), which passes the pointer to Module1.no and then to
 * Module1.delete.
 */
using System;

namespace drarorio
{
	public class cverify : System.IDisposable
	{
		private unsafe native.cverify_impl.cverify* m_cverify;

		private unsafe void ReleaseOnDispose()
		{
			native.cverify_impl.cverify* cverify = m_cverify;
			// A null pointer means nothing is held, so both native calls are skipped.
			if (cverify != null)
			{
				Module1.no(cverify);
				Module1.delete((void*)cverify);
			}
		}

		private unsafe void ReleaseOnFinalize()
		{
			native.cverify_impl.cverify* cverify = m_cverify;
			if (cverify != null)
			{
				Module1.no(cverify);
				Module1.delete((void*)cverify);
			}
		}

		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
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
