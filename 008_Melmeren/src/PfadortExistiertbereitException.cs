/*
 * Exception whose message is the given text and the path joined by one space.
 */
namespace Melmeren;

public class PfadortExistiertbereitException : Exception
{
  public PfadortExistiertbereitException(string pfad, string meldung = "Path (target) already exists:")
    : base(meldung + " " + pfad)
  { }
}
