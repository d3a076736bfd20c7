using BestHTTP;

// Base of the classes that send the game's social requests to its server.
public abstract class BaseServerRequest
{
	protected bool _isInit;

	protected bool isSuccess(HTTPResponse resp, HTTPRequest req)
	{
		return resp != null && resp.StatusCode == 200 && !string.IsNullOrEmpty(resp.DataAsText);
	}
}
