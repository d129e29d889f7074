/*
 * Covers two parts of JalveRia. CBlockTypeCollection lists the block types for a TIA data type,
 * looked up by enum or by name, and returns null for an unknown name or EBlockType.None.
 * CClientError holds one error per layer. A failure set in the Eda layer turns both the Server
 * layer's status and the client's overall status into Failed_LowerLayer, while each layer builds
 * its own user text from its status.
 */
using System.Linq;
using JalveRia;
using Xunit;

namespace S7A.Tests
{
    /// <summary>
    /// Block types by TIA data type, and block field errors through the error layers.
    /// </summary>
    public class JalveRiaTests
    {
        [Fact]
        public void BlockTypesForTiaDataType()
        {
            var types = CBlockTypeCollection.GetBlockTypes(ETIA_DataType.S7_Bool).Select(t => t.Type).ToArray();
            // Assert.Equal compares the sequences in order, so the listed order of the four types
            // is part of the check. Of these, DA is the single default.
            Assert.Equal(new[] { EBlockType.DI, EBlockType.DA, EBlockType.DO, EBlockType.DR }, types);
            Assert.Equal(EBlockType.DA, CBlockTypeCollection.GetBlockTypes("S7_Bool").Single(t => t.Is_DefaultType).Type);
            Assert.Null(CBlockTypeCollection.GetBlockTypes("NoSuchType"));
            Assert.Null(CBlockTypeCollection.GetBlockType(EBlockType.None));
        }

        [Fact]
        public void ErrorLayersReportLowestFailure()
        {
            CIFIXBlock block = new CIFIXBlock("TAG1");
            CClientError error = block.IOAddress_Error;
            Assert.Equal(EBaseStatusCode.OK, error.Status);

            ((CEdaError)error[EErrorLayer.Eda]).EdaStatus = EEdaStatusCode.Failed;
            Assert.Equal(EBaseStatusCode.Failed_LowerLayer, error.Status);
            Assert.Equal(EBaseStatusCode.Failed_LowerLayer, error[EErrorLayer.Server].Status);
            Assert.Null(error.ErrorText);
            Assert.Equal("Database access error: Failed", error[EErrorLayer.Eda].UserErrorText);

            ((CServerError)error[EErrorLayer.Server]).ServerStatus = EServerStatusCode.Failed;
            Assert.Equal("Server error: Failed", error[EErrorLayer.Server].UserErrorText);

            // Once the client layer has its own status, both its user text and its error text come
            // from that status, naming the IO Address field.
            error.ClientStatus = EClientStatusCode.SetOneAsciiInvalidArgument;
            Assert.Equal("Invalid value for field 'IO Address'.", error.UserErrorText);
            Assert.Equal("Client error: SetOneAsciiInvalidArgument", error.ErrorText);
        }
    }
}
