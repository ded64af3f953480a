using System;

namespace PELMENIA
{
  [Serializable]
  /// <summary>
  /// Данные об устройстве ОРМА-УР-02GR.
  /// </summary>
  public class ur02device_data
  {
    /// <summary>
    /// Идентификатор устройства.
    /// </summary>
    public int device_id;
    /// <summary>
    /// Имя в системе.
    /// </summary>
    public string device_name;
    /// <summary>
    /// Текущая конфигурация устройства.
    /// </summary>
    public ur02device_config device_config;
    /// <summary>
    /// Состояние устройства.
    /// </summary>
    public drarorio.ur02device_status device_status;
    /// <summary>
    /// Конструирует новый объект <see cref="ur02device_data"/>.
    /// </summary>
    public ur02device_data()
    {
      // -1 means no identifier assigned. The config stays null until set by the caller.
      device_id = -1;
      device_name = null;
      device_config = null; 
    } //ur02device_data

    public override string ToString()
    {
      // A null name formats as empty, giving "; ID -1" for a fresh object.
      return string.Format("{0}; ID {1}", device_name, device_id); 
    } //ToString 
  } //ur02device_data
} //PELMENIA
