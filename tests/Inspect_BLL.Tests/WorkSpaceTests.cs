using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeData;
using ElementCalculate;
using EnvironmentConfig.Model;
using Inspect_BLL;
using Inspect_Model;
using Xunit;

namespace Inspect_BLL.Tests
{
    public class WorkSpaceTests
    {
        private readonly Caller caller = new Caller();

        private CWorkSpace ws { get { return caller.ws; } }

        [Fact]
        public void J15_SettingsGiveEachTypeItsDataAndTheDisplayFlags()
        {
            int nNum = 0;
            Assert.True(ws.getGeoMinPntNums(enumEleType.Plane, ref nNum));
            Assert.Equal(3, nNum);
            Assert.Equal("PL", ws.GetEleData(enumEleType.Plane).cEC_Ele.sNamePrefix);
            Assert.IsType<CEC_EnvPCS>(ws.GetEleData(enumEleType.PCS));
            Assert.Null(ws.GetEleData(enumEleType.ELECTROD));
            ws.EnvironmentConfig.envirData.display.bKeepParas = true;
            ws.EnvironmentConfig.envirData.display.bShowError = false;
            Assert.Equal(1, ws.GetEnvDisplay("bKeepParas"));
            Assert.Equal(0, ws.GetEnvDisplay("bShowError"));
            Assert.Equal(-1, ws.GetEnvDisplay("Unknown"));
        }
    }
}
