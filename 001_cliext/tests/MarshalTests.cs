using msclr.interop;
using Xunit;

namespace cliext.Tests
{
    public unsafe class MarshalTests
    {
        [Fact]
        public void AStringMarshalerDisposedTwiceFreesItsBlockOnce()
        {
            char* text;
            var marshaler = new HGlobalStringMarshaler(&text, "name");
            Assert.Equal("name", new string(text));

            // A second free of the same block aborts the process.
            marshaler.Dispose();
            marshaler.Dispose();
        }
    }
}
