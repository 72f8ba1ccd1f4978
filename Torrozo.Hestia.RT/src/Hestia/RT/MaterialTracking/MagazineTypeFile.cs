/*
 * Owns the magazine type configuration stored as Magazine.xml in the config directory and tracks
 * which type is current. Init must run first: it loads the file, creating it from an empty
 * MagazineList template when absent, and picks the current type. SaveType and
 * SetCurrentMagazineType change the content through MagazineXmlHelper, pick the current type again
 * and write the file. The getters read motor and slot positions for the current type and return 0
 * when there is none.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Torrozo.Common.Util;
using Torrozo.Core.Equipment.MagazineDefine;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Log;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.MaterialTracking
{
    /// <summary>
    /// 节点文件，托盘相关信息
    /// </summary>
    class MagazineTypeFile
    {
        /// <summary>
        /// 模板
        /// </summary>
        private string _template = "<?xml version=\"1.0\" encoding=\"utf-16\"?> <MagazineList xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"></MagazineList>";
        /// <summary>
        /// 文件名字
        /// </summary>
        string _fileName = PathManager.GetCfgDir() + "\\Magazine.xml";

        /// <summary>
        /// Holds the XML document that every method here reads or edits.
        /// </summary>
        MagazineXmlHelper _xmlHelper = new MagazineXmlHelper();

        public void Init()
        {
            try
            {
                // A missing file is created from the template, so a first start has an empty type
                // list and no current type.
                if (!File.Exists(_fileName))
                {
                    _xmlHelper.Init(_template);
                    _xmlHelper.SaveFile(_fileName);
                }
                else
                {
                    _xmlHelper.InitFile(_fileName);
                }

                ReConfigCurrentMagazineType();
            }
            catch (Exception ex)
            {
                // Any failure is logged and rethrown as ApplicationException, which stops
                // MagazineManager.Initialize.
                LOG.Write(ex);
                throw new ApplicationException("Init magazine type xml file failed.");
            }
        }

        /// <summary>
        /// 当前的托盘型号
        /// </summary>
        MagazineType _currenType = null;
        /// <summary>
        /// 得到托盘型号
        /// </summary>
        /// <returns></returns>
        public MagazineType GetCurrentMagazineType()
        {
            return _currenType;
        }

        private void ReConfigCurrentMagazineType()
        {
            MagazineType xmlConfig = _xmlHelper.GetCurrentMagazineItem();
            // When no type is marked current, the first listed type is made current in the helper.
            // It reaches disk only when a caller later saves the file. An empty list leaves the
            // current type null.
            if (xmlConfig == null)
            {
                List<MagazineType> all = _xmlHelper.GetAllMagazineType();
                if (all.Count > 0)
                {
                    xmlConfig = all[0];
                    _xmlHelper.SetCurrentMagazineId(xmlConfig.Id);
                }
            }

            _currenType = xmlConfig;
        }

        public void SaveType(string xmlContent)
        {
            try
            {
                // The helper is re-initialised and the current type picked again before the file
                // write is attempted. Exactly one event is posted: the warning on any exception,
                // otherwise the info.
                _xmlHelper.Init(xmlContent);
                ReConfigCurrentMagazineType();

                _xmlHelper.SaveFile(_fileName);
            }
            catch (Exception ex)
            {
                EV.PostMessage<EventEnum>("System", EventEnum.DefaultWarning, Resources.MagazineTypeFile_SaveType_SaveMagazineConfigurationFileFailed);
                LOG.Write(ex);
                return;
            }
            EV.PostMessage<EventEnum>("System", EventEnum.DefaultInfo, Resources.MagazineTypeFile_SaveType_MagazineConfigurationUpdated);
        }

        public void SetCurrentMagazineType(string id)
        {
            // Unlike SaveType, exceptions here are not caught and reach the caller.
            _xmlHelper.SetCurrentMagazineId(id);
            ReConfigCurrentMagazineType();

            _xmlHelper.SaveFile(_fileName);
        }

        public string GetMagazineTypeConfigContent()
        {
            return _xmlHelper.GetContent();
        }

        public double GetCurrentMagazinePosition(MotorPosition pos)
        {
            // No current type gives 0 here and in each getter below.
            if (_currenType == null) return 0;
            return _xmlHelper.GetPosition(_currenType.Id, pos.ToString());
        }

        public int GetCurrentMagazineSlotLoadStationIn()
        {
            if (_currenType == null) return 0;
            return _xmlHelper.GetLoadStationInSlot(_currenType.Id);
        }

        public int GetCurrentMagazineSlotLoadStationOut()
        {
            if (_currenType == null) return 0;
            return _xmlHelper.GetLoadStationOutSlot(_currenType.Id);
        }

        public double GetCurrentMagazineSlotPositionLoadStationIn(int slot)
        {
            if (_currenType == null) return 0;
            Dictionary<string, double> position = _xmlHelper.GetLoadStationInPosition(_currenType.Id);
            // The slot is accepted from -1 up to the count inclusive, and anything outside that
            // range gives 0; the count is truncated to int. The result is the calibrated start
            // plus one gap per slot. For example, start 10.0 and gap 2.5 give 20.0 at slot 4 and
            // 7.5 at slot -1. A missing key throws KeyNotFoundException.
            int maxSlotIn = (int)position[MotorPosition.LoadMotorCountIn.ToString()];
            if (slot > maxSlotIn || slot < -1) return 0;
            double slotPositionV = position[MotorPosition.LoadMotorPositionInVGap.ToString()];
            double startPosition = position[MotorPosition.LoadZPositionACalibration1In.ToString()];
            return startPosition + slotPositionV * slot;
        }

        public double GetCurrentMagazineSlotPositionLoadStationOut(int slot)
        {
            if (_currenType == null) return 0;
            Dictionary<string, double> position = _xmlHelper.GetLoadStationOutPosition(_currenType.Id);
            // Same formula for the out station, using its own count, gap and calibration keys.
            int maxSlotOut = (int)position[MotorPosition.LoadMotorCountOut.ToString()];
            if (slot > maxSlotOut || slot < -1) return 0;
            double slotPositionV = position[MotorPosition.LoadMotorPositionOutVGap.ToString()];
            double startPosition = position[MotorPosition.LoadZPositionACalibration1Out.ToString()];
            return startPosition + slotPositionV * slot;
        }
    }
}
