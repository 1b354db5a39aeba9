using Newtonsoft.Json;

namespace MqCenCore.WebRequestEntity
{
    /// <summary>
    /// The web service's answer; MVC sends it as its ToString(), its JSON.
    /// </summary>
    public class StandardResponse
    {
        public bool Result { get; set; }
        public string Redirect { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
