/*
 * Plain data class with three string properties, named to match the JSON fields.
 */
using Newtonsoft.Json;

namespace NCM文件转MP3
{
    class JsonGetAct
    {
        /// <summary>
        /// 客户端id
        /// </summary>
        public string app_id { get; set; }
        public string is_stop { get; set; }
        public string is_update { get; set; }
    }
}
