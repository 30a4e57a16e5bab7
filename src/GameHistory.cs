/// <summary>
/// Records one game's outcome as a win flag, a numeric result and a date held as a long integer.
/// The constructor sets all three, and each property reads or replaces its backing field directly.
/// </summary>
public class GameHistory
{
  private long _date;
  private bool _didWin;
  private double _result;

  public GameHistory(long date, bool didWin, double result)
  {
    this._date = date;
    this._didWin = didWin;
    this._result = result;
  }

  public long Date
  {
    get
    {
      return this._date;
    }
    set
    {
      this._date = value;
    }
  }

  public bool DidWin
  {
    get
    {
      return this._didWin;
    }
    set
    {
      this._didWin = value;
    }
  }

  public double Result
  {
    get
    {
      return this._result;
    }
    set
    {
      this._result = value;
    }
  }
}
