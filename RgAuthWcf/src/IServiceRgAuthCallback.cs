using RgAuthWcf.Model;
using System.ServiceModel;

namespace RgAuthWcf
{
    public interface IServiceRgAuthCallback
    {
        /// <summary>
        /// Пришел ответ от сервера проверки времени
        /// </summary>
        /// <param name="access"></param>
        [OperationContract(IsOneWay = true)]
        void RequestAccessControl(bool access, string clientHash = "");
        /// <summary>
        /// Ожидайте соединения
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void AwaitAccessControl();
        /// <summary>
        /// Состояние компьютера
        /// </summary>
        [OperationContract]
        ComputerState GetComputerState();
    }
}
