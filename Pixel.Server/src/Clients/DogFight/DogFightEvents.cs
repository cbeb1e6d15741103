/*
 * Declares the handler types for DogFight raw data, parsed data and log events; the log handler
 * also receives the sender.
 */
using Pixel.Server.Clients.DogFight.Data;
using Pixel.Server.Clients.DogFight.Data.Requests;
using Pixel.Server.Utils;

namespace Pixel.Server.Clients.DogFight
{
    #region Events

    public delegate void DogFightRawDataEventHandler(DogFightRawDataEventArgs e);

    /// <summary>
    /// DogFightDataStream calls this once for each parsed command or recognised XML list.
    /// </summary>
    public delegate void DogFightDataEventHandler(DogFightDataEventArgs e);


    public delegate void DogFightLogEventHandler(object sender, DogFightLogEventArgs e);

    #endregion
}
