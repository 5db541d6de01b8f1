 using System;
using System.Windows;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Класс атрибута, добавляющее формирование текста для поля события типа int.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventEnumDescriptionForIntField : Attribute
  {
	  /// <summary>
	  /// Тип перечислителя, в котором хранятся значения.
	  /// </summary>
	  public Type EnumType { get; set; }

	  /// <summary>
	  /// Создает экземпляр класса.
	  /// </summary>
	  /// <param name="enumType">Тип перечислителя.</param>
	  public EventEnumDescriptionForIntField(Type enumType)
	  {
		  // No check that the type is actually an enum.
		  EnumType = enumType;
	  }
  }

  /// <summary>
  /// Класс атрибута, добавляющий для поля события возможность быть необязательным при чтении события из конечного автомата.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventFieldIsOptionalForReading : Attribute
  {
  }

  /// <summary>
  /// Класс атрибута, добавляющего описание и типизацию для HTTP API группы событий.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventFieldIsUsedInHttpApiAttribute : Attribute
  {
    /// <summary>
    /// A null name is left for the consumer to interpret; the parameterless constructor leaves it
    /// unset.
    /// </summary>
    private string _name;
    /// <summary>
    /// Имя поля события (для сериализации).
    /// </summary>
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    /// <summary>
    /// Создать экземпляр EventFieldIsUsedInHttpApiAttribute.
    /// </summary>
    public EventFieldIsUsedInHttpApiAttribute()
    {
    }

    /// <summary>
    /// Создать экземпляр EventFieldIsUsedInHttpApiAttribute.
    /// </summary>
    public EventFieldIsUsedInHttpApiAttribute(string name)
    {
      _name = name;
    }
  }

  /// <summary>
  /// Класс атрибута, добавляющий для поля события возможность локализовать имя.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventFieldLocalizedName : Attribute
  {
    /// <summary>
    /// Значение, характеризующее имя поля в ресурсах переводов сообщений.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="value">Строка, характеризующая имя поля в ресурсах переводов сообщений.</param>
    public EventFieldLocalizedName(string value)
    {
      Value = value;
    }
  }

  /// <summary>
  /// Класс атрибута, устанавливающий опции для свойства.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventFieldOptions : Attribute
  {
    /// <summary>
    /// Значение по умолчанию.
    /// </summary>
    public object DefaultValue;

    /// <summary>
    /// Указывает, что компаратор этого поля точный (свойства по умолчанию для матчинга не применяются).
    /// </summary>
    public bool OnlyExactEqualityComparer;

    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="defaultValue">Значение по умолчанию.</param>
    public EventFieldOptions(object defaultValue)
    {
      // The exact-comparer flag stays false with this overload.
      DefaultValue = defaultValue;
    }

    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="defaultValue">Значение по умолчанию.</param>
    /// <param name="onlyExactEqualityComparer">Указывает, что  компаратор этого поля точный (свойства по умолчанию для матчинга не применяются).</param>
    public EventFieldOptions(object defaultValue, bool onlyExactEqualityComparer)
    {
      DefaultValue = defaultValue;
      OnlyExactEqualityComparer = onlyExactEqualityComparer;
    }
  }

  /// <summary>
  /// Класс атрибута, добавляющего возможность событию сохраняться, управляться, выполнять операции.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventFieldSaveableOrScenariesUsable : Attribute
  {
    private readonly int _order;
    private readonly bool _isIndexable;
    private readonly bool _isUnifiedLogField;
    /// <summary>
    /// Порядковый номер поля в проиндексированной универсальным индексатором строке.
    /// </summary>
    public int Order { get { return _order; } }

    /// <summary>
    /// Признак того, что нужно ли не ли значение этого поля в универсальный индексатор.
    /// </summary>
    public bool IsIndexable { get { return _isIndexable; } }

    /// <summary>
    /// Указывает на то, что данное поле надо вытаскивать в сервере журнала как Unified Log Field.
    /// Количество таких значений должно быть не больше 8 для одного типа события.
    /// </summary>
    public bool IsUnifiedLogField { get { return _isUnifiedLogField; } }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="orderNum">Порядковый номер в порядке универсального индексатора (значение не индексируется).</param>
    public EventFieldSaveableOrScenariesUsable(int orderNum) : this(orderNum, false)
    {
    }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="orderNum">Порядковый номер в порядке универсального индексатора.</param>
    /// <param name="indexable">Проиндексировать ли значение для универсального индексатора.</param>
    public EventFieldSaveableOrScenariesUsable(int orderNum, bool indexable)
    {
      // This two-argument overload leaves the unified-log flag false. The overload with an
      // optional third argument resolves to this one whenever a call passes only two arguments.
      _order = orderNum;
      _isIndexable = indexable;
    }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="orderNum">Порядковый номер в порядке универсального индексатора.</param>
    /// <param name="indexable">Проиндексировать ли значение для универсального индексатора.</param>
    /// <param name="isUnifiedLogField">Указывает на то, что данное поле надо вытаскивать в сервере журнала как Unified Log Field.</param>
    public EventFieldSaveableOrScenariesUsable(int orderNum, bool indexable, bool isUnifiedLogField = false)
	{
		// Callers that pass all three arguments land here. The documented limit of eight unified
		// log fields per event type is not enforced by the attribute itself.
		_order = orderNum;
		_isIndexable = indexable;
		_isUnifiedLogField = isUnifiedLogField;
	}
  }

  /// <summary>
  /// Класс описания генерации алармов у типа события.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventGeneratesAlarmByDefault : EventActionByDefault
  {
  }

  /// <summary>
  /// Класс атрибута, добавляющий возможность описания источника события.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventGuidDescriptionForVideoAnalystZones : Attribute
  {
    /// <summary>
    /// Идентификатор анализатора.
    /// </summary>
    public Guid AnalystId { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="analystId">Идентификатор анализатора видеоданных.</param>
    public EventGuidDescriptionForVideoAnalystZones(Guid analystId)
    {
      AnalystId = analystId;
    }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="analystGuidStr">Идентификатор анализатора видеоданных.</param>
    public EventGuidDescriptionForVideoAnalystZones(string analystGuidStr)
    {
      // The string must be a valid GUID, or the constructor throws when the attribute is read
      // through reflection.
      AnalystId = new Guid(analystGuidStr);
    }
  }

  /// <summary>
  /// Класс атрибута, добавляющего HTTP API для события.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventIsUsedInHttpApiAttribute : Attribute
  {
  }

  /// <summary>
  /// Класс атрибута, активирующего для события локализованность имени.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventLocalizedName : Attribute
  {
    /// <summary>
    /// Ключ локализации для перевода.
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="value">Ключ локализации перевода.</param>
    public EventLocalizedName(string value)
    {
      Value = value;
    }
  }

  /// <summary>
  /// Класс атрибута, указывающий, что для данного типа сообщения нельзя устанавливать внешний идентификатор источника события.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventLocalOnly : Attribute
  {
  }

  /// <summary>
  /// Класс атрибута, запрещающего использование события в сценариях.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventNotUseInScenarios : Attribute
  {
  }

  /// <summary>
  /// Класс атрибута, добавляющий описание и типизацию для HTTP API группы событий.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
  public class EventPropertyIsUsedInHttpApiAttribute : Attribute
  {
    private string _name;

    /// <summary>
    /// Имя свойства события (для сериализации).
    /// </summary>
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    /// <summary>
    /// Создать экземпляр EventPropertyIsUsedInHttpApiAttribute.
    /// </summary>
    public EventPropertyIsUsedInHttpApiAttribute()
    {
    }

    /// <summary>
    /// Создать экземпляр EventPropertyIsUsedInHttpApiAttribute.
    /// </summary>
    public EventPropertyIsUsedInHttpApiAttribute(string name)
    {
      _name = name;
    }
  }

  /// <summary>
  /// Класс атрибута, устанавливающего режим сохранения (сохраняемое, не сохраняемое, удалить) события.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventSaveable : Attribute
  {
	/// <summary>
	/// Режим сохранения события.
	/// </summary>
	public EventSaveMode SaveMode { get; private set; }

	/// <summary>
	/// Название таблицы в базе данных, которое будет использоваться, если событие Сохраняемое.
	/// </summary>
	public string DatabaseUniqueName { get; private set; }

    /// <summary>
    /// Критерий частоты генерации события.
    /// Если событие не Сохраняемое, то это значение не используется.
    /// </summary>
    public EventGenerationFrequency GenerationFrequency { get; private set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="saveMode">Режим сохранения события.</param>
    /// <param name="databaseUniqueName">Имя для таблицы в базе данных.</param>
    /// <param name="generationFrequency">Критерий частоты генерации события. Параметр опциональный, его можно не указывать.</param>
    public EventSaveable(
      EventSaveMode saveMode,
      string databaseUniqueName,
      EventGenerationFrequency generationFrequency = EventGenerationFrequency.Middle)
    {
      // Generation frequency defaults to Middle when it is omitted.
      SaveMode = saveMode;
      DatabaseUniqueName = databaseUniqueName;
      GenerationFrequency = generationFrequency;
    }
  }

  /// <summary>
  /// Класс атрибута, указывающего источник события.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
  public class EventSourceAttribute : Attribute
  {
    /// <summary>
    /// Идентификатор источника события.
    /// </summary>
    public Guid SourceId { get; set; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="sourceId">Идентификатор источника события.</param>
    public EventSourceAttribute(string sourceId)
    {
      // Guid.Parse throws on a malformed string, which surfaces when the attribute is instantiated
      // during reflection, not at compile time.
      SourceId = Guid.Parse(sourceId);
    }
  }

  /// <summary>
  /// Класс атрибута, добавляющего возможность описания пути события в дереве событий.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  public class EventTreePath : Attribute
  {
    private readonly string[] _subClassNames;

    /// <summary>
    /// Набор имен классов событий из дерева событий, указывающий, к какому классу в дереве классов относится классс события.
    /// </summary>
    public string[] SubClassNames
    {
      get { return _subClassNames; }
    }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="subClassNames">Набор имен субклассов для класса события.</param>
    public EventTreePath(params string[] subClassNames)
    {
      // The params array is stored by reference and exposed as is, so readers can mutate it.
      _subClassNames = subClassNames;
    }
  }

  /// <summary>
  /// Класс атрибута, добавляющего возможность описания поля события как источника для зон видеоаналитика.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
  public class EventVideoAnalystGeneralZonesAttribute : Attribute
  {
    /// <summary>
    /// Идентификатор видеоаналитика.
    /// </summary>
    public Guid AnalystId { get; }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="analystId">Идентификатор анализатора видеоданных.</param>
    public EventVideoAnalystGeneralZonesAttribute(Guid analystId)
    {
      AnalystId = analystId;
    }

    /// <summary>
    /// Создает экземпляр класса.
    /// </summary>
    /// <param name="analystGuidStr">Идентификатор анализатора видеоданных.</param>
    public EventVideoAnalystGeneralZonesAttribute(string analystGuidStr)
    {
      // The string is parsed when the attribute is instantiated through reflection; a malformed
      // value throws at that point.
      AnalystId = new Guid(analystGuidStr);
    }
  }

  /// <summary>
  /// Класс атрибута, указывающий, что данное событие не хранится в журнале.
  /// Используется для нужд программ.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class EventWithoutArchiveAttribute : Attribute
  {
  }
}
