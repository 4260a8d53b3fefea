using System.ServiceModel;
using System.Threading.Tasks;

namespace RgAuthWcf
{
    /// <summary>
    /// Callbacks need a duplex binding; every client must implement IServiceRgAuthCallback.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IServiceRgAuthCallback))]
    public interface IServiceRgAuth
    {
        /// <summary>
        /// Подключение клиента по ип. Ответ от сервера о подключении будет в методе <see cref="IServiceRgAuthCallback.RequestAccessControl(bool, string)"/>
        /// </summary>
        [OperationContract]
        string Reconnect(string mac, string clientHash);
        /// <summary>
        /// Отключение клиента.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Disconnect(string mac);
        /// <summary>
        /// Получить новый auth token
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string GetAuthToken();
        /// <summary>
        /// Получить новый subscription token
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string GetSubscriptionToken();
        /// <summary>
        /// Запрос проверки времени игры
        /// </summary>
        [OperationContract(IsOneWay = true)]
        Task AskAccessControl(string mac, string compName, string gameId, string gameName, string description);
    }
}
