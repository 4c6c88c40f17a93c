namespace KNmPPtECBD.Tests
{
    using System.Runtime.InteropServices;
    using Xunit;

    public class KNmPPtECTests
    {
        [Fact]
        public void CallBeforeSetAppserverThrowsCOMException()
        {
            KNmPPtEC gateway = new KNmPPtEC();
            object dataOut;
            string error;
            Assert.Throws<COMException>(() => gateway.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        }
    }
}
