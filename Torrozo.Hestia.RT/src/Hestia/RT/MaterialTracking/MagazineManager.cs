/*
 * Keeps the process-wide magazine inventory: four lines each for the LoadRobot and FM modules,
 * where each line holds at most one Magazine whose slot array marks which slots hold material.
 * Initialize must run first. It loads the current type through MagazineTypeFile, restores the
 * inventory that MagazineSerializer saved or builds new magazines when nothing was saved, and
 * publishes every line to DATA. Every change is made under _locker and written to disk at once.
 * Changing the current type replaces the whole inventory.
 */
using System;
using System.Collections.Generic;
using Torrozo.Core.Equipment.MagazineDefine;
using Torrozo.Core.RT.DataCenter;
using Torrozo.Core.RT.Event;
using Torrozo.Core.RT.Log;
using Torrozo.Core.Util;
using Torrozo.Hestia.Common;
using Torrozo.Hestia.RT.Properties;

namespace Torrozo.Hestia.RT.MaterialTracking
{
    class MagazineManager : Singleton<MagazineManager>
    {
        /// <summary>
        /// Lines per module, so valid line indexes are 0 to 3. Any other index throws from the
        /// array access.
        /// </summary>
        private const int LINE_COUNT = 4;
        /// <summary>
        /// Type that ResetMagazine uses for new magazines. SetCurrentMagazineType and SaveType keep
        /// it in step with the config file's current type.
        /// </summary>
        private MagazineType _type;

        /// <summary>
        /// The key is the module and the array index is the line; a null entry means no magazine on
        /// that line. Only LoadRobot and FM exist at construction, but Initialize adds a key for
        /// any module whose file is found on disk.
        /// </summary>
        private Dictionary<ModuleName, Magazine[]> _magazines = new Dictionary<ModuleName, Magazine[]>();
        /// <summary>
        /// Guards _magazines. Methods that hold it call Persist, which takes it again; C# lock is
        /// reentrant, so this nesting does not deadlock.
        /// </summary>
        private object _locker = new object();

        private MagazineSerializer _serializer = new MagazineSerializer();
        private MagazineTypeFile _typeConfigFile = new MagazineTypeFile();

        public MagazineManager()
        {
            _magazines[ModuleName.LoadRobot] = new Magazine[LINE_COUNT];
            _magazines[ModuleName.FM] = new Magazine[LINE_COUNT];
        }

        public void Initialize()
        {
            // Init throws ApplicationException when the type file cannot be loaded or created, so
            // Initialize stops before any inventory is loaded.
            _typeConfigFile.Init();
            _type = _typeConfigFile.GetCurrentMagazineType();
            // the inventory persisted by the last run, else empty magazines of the current type
            var saved = _serializer.Deserializer();
            // Saved arrays replace the constructor's arrays one module at a time. A module with no
            // file keeps its array of four nulls, unless nothing at all was saved.
            foreach (var item in saved)
                _magazines[item.Key] = item.Value;
            // ResetMagazine fills both modules with new magazines of _type and writes them
            // straight back to disk.
            if (saved.Count == 0)
                ResetMagazine();

            //subscribe type
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineType.ToString(), () => _typeConfigFile.GetCurrentMagazineType());

            //subscribe magazine FM
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineFM1.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][0]);
            // Each getter looks up _magazines when it is read, not when it is subscribed, so
            // readers see magazines created, moved or deleted later. A null module array yields
            // null instead of an exception.
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineFM2.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][1]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineFM3.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][2]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineFM4.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][3]);


            //subscribe magazine TM
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineTM1.ToString(), () => _magazines[ModuleName.LoadRobot] == null ? null : _magazines[ModuleName.LoadRobot][0]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineTM2.ToString(), () => _magazines[ModuleName.LoadRobot] == null ? null : _magazines[ModuleName.LoadRobot][1]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineTM3.ToString(), () => _magazines[ModuleName.LoadRobot] == null ? null : _magazines[ModuleName.LoadRobot][2]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazineTM4.ToString(), () => _magazines[ModuleName.LoadRobot] == null ? null : _magazines[ModuleName.LoadRobot][3]);



            //subscribe magazine PM1
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM1FM1.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][0]);
            // The PM1 and PM2 keys read the same lines as the plain FM and TM keys. For example,
            // MagazinePM1FM3, MagazinePM2FM3 and MagazineFM3 all report _magazines[FM][2].
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM1FM2.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][1]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM1FM3.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][2]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM1FM4.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][3]);

            //subscribe magazine PM1
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM1TM1.ToString(), () => _magazines[ModuleName.LoadRobot] == null ? null : _magazines[ModuleName.LoadRobot][0]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM1TM2.ToString(), () => _magazines[ModuleName.LoadRobot] == null ? null : _magazines[ModuleName.LoadRobot][1]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM1TM3.ToString(), () => _magazines[ModuleName.LoadRobot] == null ? null : _magazines[ModuleName.LoadRobot][2]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM1TM4.ToString(), () => _magazines[ModuleName.LoadRobot] == null ? null : _magazines[ModuleName.LoadRobot][3]);
            //subscribe magazine PM2
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM2FM1.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][0]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM2FM2.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][1]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM2FM3.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][2]);
            DATA.Subscribe(ModuleName.MaterialTracking.ToString(), StateData.MagazinePM2FM4.ToString(), () => _magazines[ModuleName.FM] == null ? null : _magazines[ModuleName.FM][3]);

        }

        public void Terminate()
        {
            // Saves the current inventory so the next Initialize can restore it.
            Persist();
        }

        /// <summary>
        /// 设置当前的托盘型号
        /// </summary>
        /// <param name="id"></param>
        public void SetCurrentMagazineType(string id)
        {
            // The type file is updated and saved even when id matches the current type; only the
            // inventory reset depends on a change. Example: with type A current, setting B
            // replaces all eight lines with new B magazines, while setting A again keeps them.
            _typeConfigFile.SetCurrentMagazineType(id);
            if (_type == null || _type.Id != id)
            {
                _type = _typeConfigFile.GetCurrentMagazineType();
                ResetMagazine();
            }
        }


        /// <summary>
        /// 保存config的修改
        /// </summary>
        /// <param name="xmlContent"></param>
        public void SaveType(string xmlContent)
        {
            _typeConfigFile.SaveType(xmlContent);

            // Reads back the current type after the new content is loaded. A change of id, or a
            // null on either side, replaces _type and resets the inventory.
            MagazineType current = _typeConfigFile.GetCurrentMagazineType();
            if (_type == null || current == null || _type.Id != current.Id)
            {
                _type = current;
                ResetMagazine();
            }
        }

        /// <summary>
        /// 得到整个配置的字符串内容
        /// </summary>
        /// <returns></returns>
        public string GetMagazineTypeConfigContent()
        {
            return _typeConfigFile.GetMagazineTypeConfigContent();
        }

        /// <summary>
        /// This getter and the ones below pass straight to MagazineTypeFile, which returns 0 for
        /// each when no type is current.
        /// </summary>
        public double GetCurrentMagazinePosition(MotorPosition pos)
        {
            return _typeConfigFile.GetCurrentMagazinePosition(pos);
        }


        public double GetCurrentMagazineSlotPositionLoadStationIn(int slot)
        {
            return _typeConfigFile.GetCurrentMagazineSlotPositionLoadStationIn(slot);
        }

        public double GetCurrentMagazineSlotPositionLoadStationOut(int slot)
        {
            return _typeConfigFile.GetCurrentMagazineSlotPositionLoadStationOut(slot);
        }

        public int GetCurrentMagazineSloLoadStationIn()
        {
            return _typeConfigFile.GetCurrentMagazineSlotLoadStationIn();
        }

        public int GetCurrentMagazineSlotLoadStationOut()
        {
            return _typeConfigFile.GetCurrentMagazineSlotLoadStationOut();
        }
        /// <summary>
        /// Throws if module is not a key or line is outside 0 to 3. The read happens under _locker.
        /// </summary>
        public bool IsMagazineExist(ModuleName module, int line)
        {
            lock (_locker)
            {
                if (_magazines[module][line] != null) return true;
            }
            return false;
        }

        public Magazine CreateMagazine(ModuleName module, int line)
        {
            // Without a current type no magazine is made: a warning event is posted, null is
            // returned and the line is left unchanged.
            if (_typeConfigFile.GetCurrentMagazineType() == null)
            {
                EV.PostMessage<EventEnum>(ModuleName.MaterialTracking.ToString(), EventEnum.DefaultWarning,
                    string.Format(Resources.MagazineManager_CreateMagazine_SystemNotSetMagazineTypeCanNotCreateMagazine));
                return null;
            }

            //创建Magazine
            Magazine magazine = new Magazine(_typeConfigFile.GetCurrentMagazineType(), module == ModuleName.LoadRobot);
            // The magazine gets true as its second constructor argument only for LoadRobot. Here
            // it replaces any magazine already on the line, and the whole inventory is saved
            // before returning.
            lock (_locker)
            {
                _magazines[module][line] = magazine;

                Persist();
            }

            return magazine;
        }

        public void ResetMagazine()
        {
            lock (_locker)
            {
                // Replaces every line of LoadRobot and FM with a new magazine of _type, built with
                // false as its second argument, which drops all slot states. Modules restored from
                // disk under other keys are left as they are.
                for (int line = 0; line < LINE_COUNT; ++line)
                {
                    _magazines[ModuleName.LoadRobot][line] = new Magazine(_type, false);
                    _magazines[ModuleName.FM][line] = new Magazine(_type, false);
                    _magazines[ModuleName.LoadRobot][line] = new Magazine(_type, false);
                }

                Persist();
            }
        }

        public Magazine DeleteMagazine(ModuleName module, int line)
        {
            lock (_locker)
            {
                // Returns the removed magazine, or null when the line was already empty. Either
                // way the line ends up null and the change is saved.
                Magazine magazine = _magazines[module][line];
                _magazines[module][line] = null;

                Persist();

                return magazine;
            }
        }

        /// <summary>
        /// 把托盘内容从一个位置挪到另外一个位置
        /// </summary>
        /// <param name="fromModule"></param>
        /// <param name="fromSlot"></param>
        /// <param name="toModule"></param>
        /// <param name="toSlot"></param>
        public void MoveMagazine(ModuleName fromModule, int fromSlot, ModuleName toModule, int toSlot)
        {
            lock (_locker)
            {
                for (int i = 0; i < LINE_COUNT; i++)
                {
                    if (_magazines[fromModule][i] != null)
                    {
                        _magazines[fromModule][i].SubstrateTypeArray[fromSlot] =  SubstrateType.Invalid;

                        // With MaterialTracking as the target only the source slot is cleared. Any
                        // other target must be a key of _magazines, or the lookup throws.
                        if (toModule != Torrozo.Hestia.Common.ModuleName.MaterialTracking)
                        {
                            // A missing target magazine is created from the current type so that
                            // its slot can be marked.
                            if (_magazines[toModule][i] == null)
                            {
                                _magazines[toModule][i] = new Magazine(_typeConfigFile.GetCurrentMagazineType(), false);
                            }

                            _magazines[toModule][i].SubstrateTypeArray[toSlot] = SubstrateType.Normal;
                        }

                    }
                }

                Persist();
            }
        }

        /// <summary>
        /// 把库存在指定的内容从一列挪到另外一列
        /// </summary>
        /// <param name="module"></param>
        /// <param name="line"></param>
        /// <param name="slot"></param>
        /// <param name="hasMagazine"></param>
        public void MoveMagazineLine(ModuleName module, int line, int slot, bool hasMagazine)
        {
            lock (_locker)
            {
                // A line without a magazine stays empty, but the inventory is still saved.
                if (_magazines[module][line] != null)
                {
                    _magazines[module][line].SubstrateTypeArray[slot] = hasMagazine ? SubstrateType.Normal : SubstrateType.Invalid;
                }

                Persist();
            }
        }



        /// <summary>
        /// Takes _locker so a save cannot interleave with another locked change. The serializer
        /// logs and swallows its own errors, so callers are not told when a save fails.
        /// </summary>
        private void Persist()
        {
            lock (_locker)
            {
                _serializer.Persist(_magazines);
            }
        }
    }
}
