namespace Melmeren;

/// <summary> Marks a class that calls outside web services (downloads, links). </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class ApiConsumerAttribute : Attribute;
