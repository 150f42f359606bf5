/*
 * Loads a queued list of table assets through ResourceManager, caches each one, registers it by
 * type with TemplateManager and runs its Init. Tables are queued with AddData.
 * StartLoadResourceScriptObjects stores the completion callback and starts the coroutine. Each
 * load callback fills the next slot of a status array, and when all slots are filled the stored
 * callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiteTo.Dralatra.Templates
{
    public class TemplateLoader : MonoBehaviour
    {
        public static void CCount(string name, long count)
        {
            // Adds to a static running total shared by all loaders, then logs the total and this
            // entry's count.
            totalCount += count;
            LogSystem.LogFormat("total count is {0}, {1} count is {2}", totalCount, name, count);
        }

        #region 字段

        /// <summary>
        /// Each name is appended to ResourceDefine.TablePath to form a load path; the list is read
        /// when the coroutine runs.
        /// </summary>
        public List<String> tableNeedtoLoad = new List<string>();

        //加载完成之后进行回调
        private Action completeCallback;

        #endregion

        public static long totalCount = 0;

        #region 函数部分

        public void AddData(string tableName)
        {
            tableNeedtoLoad.Add(tableName);
        }

        public void StartLoadResourceScriptObjects(Action completeCallback)
        {
            this.completeCallback = completeCallback;

            //使用协程进行加载
            StartCoroutine(LoadResourceScriptObjects());
        }

        //加载表格数据.
        public IEnumerator LoadResourceScriptObjects()
        {
            // The array is sized once from the queue. The shared index advances in the order
            // callbacks arrive, so slots fill in finish order, not queue order. With 3 tables, the
            // third callback fills slot 2 and brings the count to 3, which fires completion.
            bool[] loadStatus = new bool[tableNeedtoLoad.Count];
            var index = 0;

            for (int i = 0; i < tableNeedtoLoad.Count; ++i)
            {
                var strPath = UtilTools.StringBuilder(ResourceDefine.TablePath, tableNeedtoLoad[i]);
                Debug.Log("--------------------加载路径--------------------------" + strPath);
                Debug.Log("--------------------tableNeedtoLoad-----------" + tableNeedtoLoad[i]);
                Debug.Log("--------------------tableNeedtoLoad的数量----" + tableNeedtoLoad.Count);
                // A table that fails to cast or initialise is logged and still counted as done, so
                // completion fires for this batch. Once every table is counted, an error can only
                // come from the completion callback itself, and nothing is left to count.
                ResourceManager.LoadRes(strPath, (args) =>
                {
                    try
                    {
                        TemplateData templateData = (TemplateData)args[0];
                        Debug.Log("--------------资源的名称-----------------------------" + templateData.name);
                        // Cached under the asset's name. A second table of the same runtime type
                        // is cached but does not replace the first one in TemplateDataDic.
                        CacheObjects.PushForeverCache(templateData.name, templateData); //缓存,默认table 永久缓存
                        var _type = templateData.GetType();
                        if (!TemplateManager.TemplateDataDic.ContainsKey(_type))
                        {
                            TemplateManager.TemplateDataDic.Add(_type, templateData);
                        }

                        templateData.Init();

                        //显示进度条
                        loadStatus[index] = true;
                        OnStringFileLoaded(index++, loadStatus);
                    }
                    catch (Exception e)
                    {
                        LogSystem.LogErrorFormat("Init template error! path:{0}, exception is : \n {1} ", strPath, e.ToString());
                        if (index < loadStatus.Length)
                        {
                            loadStatus[index] = true;
                            OnStringFileLoaded(index++, loadStatus);
                        }
                    }
                });

                //需要优化. 由于读表时间过长,需要进行时间分片... 每10个表格文件让出一帧
                if (i % 10 == 0)
                {
                    // The modulo check is true for i = 0, 10, 20 and so on, so with 25 tables the
                    // coroutine yields after tables 0, 10 and 20.
                    yield return null;
                }
            }
        }

        private void OnStringFileLoaded(int iTotal, bool[] args)
        {
            var count = 0;

            // Counts filled slots and calls completeCallback only when every slot is set; a null
            // callback is skipped.
            for (int i = 0; i < args.Length; ++i)
            {
                if (args[i])
                {
                    ++count;
                }
            }

            if (count == args.Length)
            {
                if (null != completeCallback)
                    completeCallback();
            }
        }

        #endregion
    }
}
