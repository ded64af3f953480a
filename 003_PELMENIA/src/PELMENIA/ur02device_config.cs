using System;

namespace PELMENIA
{
  /// <summary>
  /// Text form is "interval;power;memory" with flags as 0 or 1, e.g. "60;1;0". A cleared object has
  /// interval 0, which the setter itself never accepts.
  /// </summary>
  [Serializable]
  /// <summary>
  /// Конфигурация устройства ОРМА-УР-02GR. 
  /// </summary>
  public class ur02device_config
  {
    /// <summary>
    /// Максимальное время регистрации, секунд. Устанавливает предельное значение выставляемого интервала регистрации.
    /// </summary>
    public static ushort max_log_interval_sec
    {
      get
      {
        // Upper bound checked by the log_interval setter, so valid intervals are 1..4095 seconds.
        return 4095; 
      }
    } //max_log_interval_sec

    /// <summary>
    /// Настройки GPS-приёмника, для энергосбережения устанавливающие интервал регистрации, интервал записи в память и интервал вывода на интерфейс обмена.
    /// </summary>
    public ushort log_interval
    {
      get
      {
        return m_log_interval;
      }
      set
      {
        // The type is ushort, so "<= 0" only catches 0. Both 0 and anything above 4095 throw.
        if ((value <= 0) || (value > max_log_interval_sec))
        {
          throw new ArgumentOutOfRangeException();
        }
        m_log_interval = value; 
      }
    } //log_interval
    private ushort m_log_interval;

    /// <summary>
    /// Режим энергосбережения.
    /// </summary>
    public bool power_save_mode;

    /// <summary>
    /// Совместить интервал регистрации с интервалом записи в память.
    /// </summary>
    public bool memory_save_mode;

    /// <summary>
    /// Конструирует новый объект <see cref="ur02device_config"/>.
    /// </summary>
    /// <param name="_log_interval">Настройки GPS-приёмника, для энергосбережения устанавливающие интервал регистрации, интервал записи в память и интервал вывода на интерфейс обмена.</param>
    /// <param name="_power_save_mode">Режим энергосбережения.</param>
    /// <param name="_memory_save_mode">Совместить интервал регистрации с интервалом записи в память.</param>
    public ur02device_config(
      ushort _log_interval,
      bool _power_save_mode,
      bool _memory_save_mode)
    {
      // Goes through the setter, so an interval outside 1..4095 throws from this constructor.
      log_interval = _log_interval;
      power_save_mode = _power_save_mode;
      memory_save_mode = _memory_save_mode; 
    } //ur02device_config
    /// <summary>
    /// Конструирует новый объект <see cref="ur02device_config"/>.
    /// </summary>
    /// <param name="config_string">Текстовое значение состояния.</param>
    public ur02device_config(string config_string)
    {
      // Never throws: an unparsable string leaves the object cleared, which empty() then reports.
      from_string(config_string);
    } //ur02device_config
    /// <summary>
    /// Конструирует новый объект <see cref="ur02device_config"/> с настройками по умолчанию
    /// </summary>
    public ur02device_config()
    {
      log_interval = 60;
      power_save_mode = false;
      memory_save_mode = false; 
    } //ur02device_config
    /// <summary>
    /// Очистить. Обнуляет конфигурацию.
    /// </summary>
    private void clear()
    {
      // Writes the field directly because the setter rejects 0.
      m_log_interval = 0;
      power_save_mode = memory_save_mode = false;
    } //clear
    /// <summary>
    /// Определить, пуст ли объект. Проверяет все поля "пустоту" объекта.
    /// </summary>
    /// <returns>Пуст ли объект.</returns>
    public bool empty()
    {
      // Since the setter forbids 0, this is true only after clear(), i.e. after a failed parse.
      return (log_interval == 0) && (!power_save_mode) && (!memory_save_mode);
    } //empty
    /// <summary>
    /// Установить значение из строки. Разбор строки. При ошибочной строке - объект очищается.
    /// </summary>
    /// <param name="config_string">Текстовое представление конфигурации устройства.</param>
    public void from_string(string config_string)
    {
      try
      {
        if (string.IsNullOrEmpty(config_string))
        {
          throw new ArgumentNullException();
        }
        // Any of ';' ',' '|' or tab separates fields, so "60,1,0" parses like "60;1;0". Fields
        // after the third are ignored.
        string[] decomp = config_string.Trim().Split(split_chars);
        if (decomp.Length < 3)
        {
          throw new ArgumentException();
        }
        // A non-number, a negative value or an interval over 4095 throws here. The catch then
        // clears every field, including ones already assigned.
        log_interval =  ushort.Parse(decomp[0]);
        // Any nonzero number counts as true, e.g. "2".
        power_save_mode = (0 != ushort.Parse(decomp[1]));
        memory_save_mode = (0 != ushort.Parse(decomp[2])); 
      }
      catch
      {
        clear();
      }
    } //from_string
    /// <summary>
    /// Перевод в строку. Представляет настройки объекта в текстовом виде.
    /// </summary>
    /// <returns>Текстовое представление конфигурации устройства.</returns>
    public string to_string()
    {
      // Always writes ';' and 0/1, so the result parses back through from_string.
      return string.Format("{0};{1};{2}", log_interval, power_save_mode ? 1 : 0, memory_save_mode ? 1 : 0);
    } //to_string

    /// <summary>
    /// Символы, разделяющие поля при парсинге строки.
    /// </summary>
    private static char[] split_chars = new char[] { ';', ',', '|', '\t' };
  } //ur02device_config
} //PELMENIA
