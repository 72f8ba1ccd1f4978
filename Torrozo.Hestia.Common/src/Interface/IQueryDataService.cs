/*
 * A WCF service contract through which a client reads runtime data, configuration values, config
 * file text, logged events and history records such as data logs, recipe runs and leak-check
 * results. GetData, PollData, GetConfig and PollConfig return object or object-valued
 * dictionaries, so the concrete types that may travel in them are listed with ServiceKnownType for
 * the data contract serializer on both ends. GetData and PollData also carry KnownTypesBehavior,
 * which hands this same list to those operations' own serializers.
 */
using Torrozo.Core.Common;
using Torrozo.Core.Common.DeviceData;
using Torrozo.Core.Equipment.MagazineDefine;
using Torrozo.Core.RT.Event;
using Torrozo.Core.UI.ControlDataContext;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Torrozo.Hestia.Common.Interface
{
    [ServiceContract]
    [ServiceKnownType(typeof(SignalTowerDataItem))]
    [ServiceKnownType(typeof(GateValveDataItem))]
    [ServiceKnownType(typeof(List<EventItem>))]
    [ServiceKnownType(typeof(List<string>))]
    [ServiceKnownType(typeof(AITValveData))]
    [ServiceKnownType(typeof(AITMfcData))]
    [ServiceKnownType(typeof(AITHeaterData))]
    [ServiceKnownType(typeof(AITThermalCoupleData))]
    [ServiceKnownType(typeof(AITWaterFlowMeterData))]
    [ServiceKnownType(typeof(AITPressureMeterData))]
    [ServiceKnownType(typeof(AITRfData))]
    [ServiceKnownType(typeof(AITThrottleValveData))]
    [ServiceKnownType(typeof(AITSensorData))]
    [ServiceKnownType(typeof(AITPumpData))]
    [ServiceKnownType(typeof(AITSignalTowerData))]
    [ServiceKnownType(typeof(AITEmoData))]
    [ServiceKnownType(typeof(AITStatisticsData))]
    [ServiceKnownType(typeof(AITBoostPumpData))]
    [ServiceKnownType(typeof(AITWaterFlowSensorData))]
    [ServiceKnownType(typeof(AITPressureSensorData))]
    [ServiceKnownType(typeof(AITCylinderData))]
    [ServiceKnownType(typeof(AITLidData))]
    [ServiceKnownType(typeof(AITServoMotorData))]
    [ServiceKnownType(typeof(MagazineType))]
    [ServiceKnownType(typeof(Magazine))]
    [ServiceKnownType(typeof(AITTrigData))]
    [ServiceKnownType(typeof(bool[]))]
    [ServiceKnownType(typeof(AITTransferPlatformData))]
    public interface IQueryDataService
    {
        /// <summary>
        /// The returned object must be one of the listed known types or a type the serializer
        /// already handles, or serialization fails.
        /// </summary>
        [OperationContract]
        [KnownTypesBehavior]
        object GetData(string key);

        /// <summary>
        /// Takes many keys in one call, which saves a round trip per key compared with calling
        /// GetData for each.
        /// </summary>
        [OperationContract]
        [KnownTypesBehavior]
        Dictionary<string, object> PollData(IEnumerable<string> keys);

        [OperationContract]
        object GetConfig(string key);

        /// <summary>
        /// Returns object values without KnownTypesBehavior, so only what the default serializer
        /// setup accepts can be sent.
        /// </summary>
        [OperationContract]
        Dictionary<string, object> PollConfig(IEnumerable<string> keys);

        [OperationContract]
        Dictionary<string, object> PollHardwareConfig(IEnumerable<string> keys);

        [OperationContract]
        string GetConfigFileContent(string fileName);

        [OperationContract]
        List<EventItem> QueryDBEvent(string sql);

        [OperationContract]
        List<string> GetHistoryRecipeList(DateTime from, DateTime to);

        [OperationContract]
        List<DataLogItem> GetHistoryDataLogList(DateTime from, DateTime to, string recipeName);

        /// <summary>
        /// Takes keys and the identifier of one recipe run as a string.
        /// </summary>
        [OperationContract]
        List<HistoryDataItem> GetHistoryData(IEnumerable<string> keys, string recipeRunGuid);

        [OperationContract]
        List<LeakCheckResultItem> GetHistoryLeakCheck();

        [OperationContract]
        string GetMagazineConfig();
    }
}
