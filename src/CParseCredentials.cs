/// <summary>
/// Holds an application ID and REST API key, fixed by the constructor and read-only afterwards.
/// </summary>
public class CParseCredentials
{
    public CParseCredentials( string sApplicationID, string sRestApiKey ) {
        ApplicationID = sApplicationID;
        RestApiKey    = sRestApiKey;
    }

    public string ApplicationID {
        get;
        private set;
    }

    public string RestApiKey {
        get;
        private set;
    }
}
