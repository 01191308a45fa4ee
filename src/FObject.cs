using System.Collections;

/// <summary>
/// An object of a server's answer (a JSON object): its fields by name.
/// </summary>
public class FObject : Hashtable
{
}
