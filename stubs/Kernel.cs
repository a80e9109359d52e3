// Stand-in for the Windows kernel calls the module makes: low zeroed memory, critical sections,
// sleep and a character search. Not the Windows code; written from the module's callers.
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Threading;

namespace NativeStandIn
{
	public static unsafe class Kernel
	{
		[DllImport( "libc" )] static extern IntPtr mmap( IntPtr address, UIntPtr length, int protection, int flags, int fd, IntPtr offset );
		[DllImport( "libc" )] static extern int munmap( IntPtr address, UIntPtr length );

		static readonly ConcurrentDictionary<long, object> sections = new ConcurrentDictionary<long, object>();

		/// <summary>
		/// Zeroed memory below 2^31, since the module keeps its pointers in 32-bit slots.
		/// </summary>
		public static void* GlobalAlloc( uint size )
		{
			ulong total = size + 16UL;
			// PROT_READ|PROT_WRITE, MAP_PRIVATE|MAP_ANONYMOUS|MAP_32BIT
			IntPtr block = mmap( IntPtr.Zero, (UIntPtr)total, 3, 0x62, -1, IntPtr.Zero );
			if ( block == new IntPtr( -1 ) || (ulong)block.ToInt64() >= 0x80000000UL )
				throw new OutOfMemoryException( "no memory below 2^31 for " + size + " bytes" );
			*(ulong*)block = total;
			return (byte*)block + 16;
		}

		public static void GlobalFree( void* p )
		{
			if ( p == null ) return;
			byte* block = (byte*)p - 16;
			munmap( (IntPtr)block, (UIntPtr)( *(ulong*)block ) );
		}

		public static void EnterSection( void* section ) { Monitor.Enter( sections.GetOrAdd( (long)section, key => new object() ) ); }
		public static void LeaveSection( void* section ) { Monitor.Exit( sections.GetOrAdd( (long)section, key => new object() ) ); }
		public static void DeleteSection( void* section ) { object unused; sections.TryRemove( (long)section, out unused ); }
		public static void Sleep( uint milliseconds ) { Thread.Sleep( (int)milliseconds ); }
		/// <summary>
		/// The first occurrence of the character in the zero-terminated text, or null.
		/// </summary>
		public static sbyte* FindChar( sbyte* text, int character )
		{
			for ( ; ; text++ )
			{
				if ( *text == (sbyte)character ) return text;
				if ( *text == 0 ) return null;
			}
		}

	}
}
