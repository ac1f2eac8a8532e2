/*
 * Declares a one-operation WCF echo contract and tests FileMutex, a lock held through a file that
 * other handles open by path.
 */
using System;
using System.IO;
using System.ServiceModel;
using RemoteObjectCL;
using Xunit;

namespace Tests
{
	[ServiceContract]
	public interface IEcho
	{
		[OperationContract]
		string Echo( string text );
	}

	/// <summary>
	/// Single instance mode makes one EchoService object serve every call.
	/// </summary>
	[ServiceBehavior( InstanceContextMode = InstanceContextMode.Single )]
	public class EchoService : IEcho
	{
		public string Echo( string text ) { return text; }
	}

	public class RemoteObjectTests
	{
		[Fact]
		public void FileMutexIsOwnedOnceAndReleasedByDeletingItsFile() {
			string name = Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ".dat" );
			using ( var owner = new FileMutex( true, name ) ) {
				var other = FileMutex.OpenExisting( name );
				// While the owner holds the lock, a second handle's 50 ms wait fails. Releasing
				// deletes the file, after which the second handle acquires it.
				Assert.False( other.WaitOne( 50 ) );
				owner.ReleaseMutex();
				Assert.False( File.Exists( name ) );
				Assert.True( other.WaitOne( 50 ) );
				other.ReleaseMutex();
			}
		}

		[Fact]
		public void FileMutexOpenExistingOnAMissingFileThrows() {
			// A path with no file throws a plain Exception with this message instead of creating a
			// mutex.
			var e = Assert.Throws<Exception>( () => FileMutex.OpenExisting( Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ".dat" ) ) );
			Assert.Equal( "FileMutex does not exist.", e.Message );
		}
	}
}
