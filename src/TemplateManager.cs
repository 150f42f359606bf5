/*
 * Static registry of loaded table data, keyed by runtime type and filled by TemplateLoader. Init
 * queues the ImageInfo table on a loader GameObject and starts loading. OnCompleted then destroys
 * that GameObject and calls the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiteTo.Dralatra.Templates;

    /// <summary>
    /// 配表管理器中,加载配表的数据,并且维护该数据...
    /// 
    /// 与lua配置相比更加方便查询使用 :
    /// 类型为 type. 使用 TemplateManager.GetTemplateData<type>() 获取..
    /// 
    /// </summary>
    public class TemplateManager
    {
        public static Dictionary<Type, object> TemplateDataDic
        {
            get { return templateDataDic; }
        }

        //加载完成之后的回调
        private static Action completeCallback = null;

        //数据对象..加载后把数据存入该字典中...
        private static Dictionary<Type, object> templateDataDic = new Dictionary<Type, object>();

        //加载对象...
        private static TemplateLoader loader = null;

        // 完成回调.
        private static Action dp = null;

        /// <summary>
        /// service container 组件中所有的数据都加载完成...
        /// 所有的manager都是mono对象,需要判断是否已经注入
        /// </summary>
        public static void Init(Action callback)
        {
            completeCallback = callback;
            //模板数据管理器..
            if (loader == null)
            {
                // Unity's overloaded null check treats a destroyed component as null, so an Init
                // after a finished load builds a new loader.
                GameObject tmpGameObject = new GameObject("TemplateLoader") ;
                loader = tmpGameObject.AddComponent<TemplateLoader>();
               
            }

            //利用异步加载读取表格数据 ...
            //模板数据管理器...
            loader.AddData("ImageInfo");
            loader.StartLoadResourceScriptObjects(OnCompleted);
        }


        //所有表格数据加载完成之后回调,加载完成之后会调用该函数...
        private static void OnCompleted()
        {
            if (loader != null)
            {
                GameObject.Destroy(loader.gameObject);
            }

            if (null != completeCallback)
                completeCallback();
        }

        public static T GetTemplateData<T> () where T : TemplateData
        {
            // The lookup uses typeof(T) exactly, so asking for a base class of the stored runtime
            // type returns null. A table that has not loaded yet also returns null.
            if (templateDataDic.ContainsKey(typeof(T)))
            {
                return (T)(templateDataDic[typeof(T)]);
            }
            return null;
        }
    }
