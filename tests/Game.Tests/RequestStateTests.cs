/*
 * Checks that EndLoad, after StartLoad and bytes written to saveStream, releases the stream and
 * the read buffer.
 */
using System.IO;
using Xunit;

public class RequestStateTests
{
	[Fact]
	public void EndLoad_FlushesTheSavedFileAndReleasesTheRequest()
	{
		string path = Path.GetTempFileName();
		RequestState state = new RequestState("table", "Data", "http://localhost/Data", path);
		state.StartLoad();
		state.saveStream = new FileStream(path, FileMode.Create);
		state.saveStream.Write(new byte[] { 1, 2, 3 }, 0, 3);

		state.EndLoad();

		Assert.Null(state.saveStream);
		Assert.Null(state.bufferRead);
		// The written bytes are read back from disk, so they must have reached the file before the
		// stream was released.
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(path));
		File.Delete(path);
	}
}
