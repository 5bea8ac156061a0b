/*
 * Keeps a list of download records in memory and mirrors it to a UTF-8 JSON file at
 * PublicConfig.DownInfoPath. The list is loaded from that file on first read, while it is still
 * empty. Set and Del add, replace or remove one record under a shared lock, then rewrite the whole
 * file. While Start is false, both return without touching the list or the file.
 */
using System.Collections.Generic;
using Mode;
using System.IO;
using System.Text;


namespace Common{
    public static class DownListInfo{

        /// <summary>
        /// Gate for Set and Del; reading the list works whatever its value.
        /// </summary>
        public static bool Start=false;
        private static readonly object locker=new object();
        

        private static List<JJDownInfo> _DownListInfoList=new List<JJDownInfo>();

        public static List<JJDownInfo> DownListInfoList{
            get{
                lock(locker){
                // An empty list triggers a load attempt on every read, not just the first; a
                // missing, unreadable or unparsable file leaves it empty.
                if(_DownListInfoList.Count==0){

                    try{
                        if(FileExists(PublicConfig.DownInfoPath)){
                            List<JJDownInfo> DownListInfo=JsonToDictionary.JsonToObject<List<JJDownInfo>>(ReadAllText(PublicConfig.DownInfoPath,getUTF8Encoding()));
                            if((DownListInfo==null)){
                                DownListInfo=new List<JJDownInfo>();
                            }
                            _DownListInfoList=DownListInfo;
                        }
                        
                    }catch{

                    }
                    

                }
                // Returns the shared list object itself, so callers see later changes made by Set
                // and Del.
                return _DownListInfoList;
                }
            }
        }
        #pragma warning disable //去掉警告
        
        /// <summary>  
        /// 添加/修改数据  
        /// </summary>  
        public static void Set(JJDownInfo Info){
            if(!Start){
                return;
            }

            // The getter below takes the same lock again; C# locks are reentrant, so this does not
            // deadlock.
            lock(locker){

                // Reading through the property loads saved records first. Records match when their
                // Pinfo serialize to identical JSON; a match at index 2 is replaced there, no
                // match appends.
                var index=DownListInfoList.FindIndex(d=>{    //先读入已保存的列表，否则会被覆盖
                        return JsonToDictionary.ObjectToJson(d.Pinfo)==JsonToDictionary.ObjectToJson(Info.Pinfo);
                    });

                if(index<0){
                    _DownListInfoList.Add(Info);
                }else{
                    _DownListInfoList[index]=Info;

                }

                DataUpdate();    //保存      
            }
            
        }

        

        

        /// <summary>  
        /// 删除指定数据  
        /// </summary>  
        public static void Del(JJDownInfo Info){
            if(!Start){
                return;
            }

            lock(locker){
                try{
                    // Searches the backing field only, so nothing is loaded here; on an empty list
                    // nothing is removed or saved.
                    var index=_DownListInfoList.FindIndex((d)=>{
                        return JsonToDictionary.ObjectToJson(d.Pinfo)==JsonToDictionary.ObjectToJson(Info.Pinfo);
                    });

                    if(!(index<0)){
                        _DownListInfoList.RemoveAt(index);
                        DataUpdate();    //保存
                    }
                }catch{
                }
              

            }

        }


        /// <summary>
        /// Write errors are swallowed, so the in-memory list can differ from the file.
        /// </summary>
        private static void DataUpdate(){
            try{
                string DownInfo=JsonToDictionary.ObjectToJson(_DownListInfoList);
                WriteAllText(PublicConfig.DownInfoPath,DownInfo,getUTF8Encoding()); //写入文件
            }catch{
                
            }
        }
        #pragma warning restore            

        internal static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        internal static Encoding getUTF8Encoding()
        {
            return Encoding.UTF8;
        }

        internal static string ReadAllText(string path, Encoding encoding)
        {
            return File.ReadAllText(path, encoding);
        }

        internal static void WriteAllText(string path, string contents, Encoding encoding)
        {
            File.WriteAllText(path, contents, encoding);
        }
    }
}
