/// <summary>
/// An empty class with no fields or behaviour of its own.
/// </summary>
public class JSON_CrossPromo { }
