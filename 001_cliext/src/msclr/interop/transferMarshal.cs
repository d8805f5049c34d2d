/*
 * Owners of unmanaged memory used to pass strings to native code. HGlobalStringMarshaler copies a
 * managed string into an unmanaged UTF-16 buffer, writes its address through the caller's pointer,
 * and frees the buffer on Dispose or else from its finalizer. marshal_context disposes each
 * IDisposable in its clean-up list when it is itself disposed. NativePointerHolder hands its
 * pointer to Module1.Deallocate along the same two paths.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_base {
		public context_node_base(){}
		public static bool _Needs_Context = true;
	}

	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		public marshal_context()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// clean_up objects
				foreach (object obj in this._clean_up_list)
				{
					// Items that are not IDisposable are skipped.
					IDisposable id = obj as IDisposable;
					if (id != null)
						id.Dispose();
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class HGlobalStringMarshaler : context_node_base, IDisposable
	{
		private IntPtr _ip;

		public unsafe HGlobalStringMarshaler(char** _to_object, string _from_object) {
			// StringToHGlobalUni returns a null-terminated copy, or zero for a null string. The
			// caller's pointer stays valid only until this object is disposed or finalized.
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (char*)_ip.ToPointer();
		}

		~HGlobalStringMarshaler() {
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing) {
			// The buffer is freed on both the Dispose path and the finalizer path, because it is
			// unmanaged and depends on no other managed object.
			_delete();
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void _delete() {
			// The handle is reset once freed, so a second call to Dispose frees nothing.
			if(_ip != IntPtr.Zero) {
				Marshal.FreeHGlobal(_ip);
				_ip = IntPtr.Zero;
			}
		}
	}

	internal class NativePointerHolder : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		~NativePointerHolder() {
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing) {
			_delete();
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private unsafe void _delete() {
			Module1.Deallocate(_ptr);
		}
	}
}
