using System;
using allalor.common.atomic;

namespace allalor.common.locking
{
  /// <summary>
  /// Represents a thread-safe lock mechanism.
  /// </summary>
  public class SafeLock
  {
    /// <summary>
    /// Lock never waits. A caller that finds the lock held gets an exception, and only the token
    /// returned by Lock releases it.
    /// </summary>
    private AtomicBoolean isLocked;
    private string lockToken;

    /// <summary>
    /// Initializes an unlocked lock.
    /// </summary>
    public SafeLock()
    {
      // An unlocked instance starts with an empty token.
      lockToken = string.Empty;
      isLocked = new AtomicBoolean(false);
    }

    /// <summary>
    /// Initializes a locked lock with the specified lock token.
    /// </summary>
    /// <param name='lockToken'>A lock token.</param>
    public SafeLock(string lockToken)
    {
      if (string.IsNullOrEmpty(lockToken))
        throw new ArgumentNullException("lockToken", "Cannot be null or empty.");

      this.lockToken = lockToken;
      isLocked = new AtomicBoolean(true);
    }

    /// <summary>
    /// Indicated whether the lock is locked or not.
    /// </summary>
    public bool IsLocked
    {
      get { 
        return isLocked.Value; 
      }
    }

    /// <summary>
    /// Locks this instance and returns a lock token.
    /// </summary>
    public string Lock()
    {
      // The compare-and-set makes the check and the locking one step, so two concurrent Lock calls
      // cannot both succeed.
      if (!isLocked.CompareAndSet(false, true))
      {
        throw new InvalidOperationException("Already locked.");
      }

      // Each Lock issues a new GUID, so a token from an earlier lock cannot release a later one.
      return lockToken = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Unlock this instance using the specified a lock token.
    /// </summary>
    /// <param name='token'> lock token </param>
    public void Unlock(string token)
    {
      // The token is checked first and is kept after unlocking. Calling Unlock twice with the same
      // token therefore reaches the second check and throws "Already unlocked".
      if(lockToken != token)
      {
       throw new InvalidOperationException("Invalid lock token specified.");
      }

      if (!isLocked.CompareAndSet(true, false))
      {
        throw new InvalidOperationException("Already unlocked.");
      }
    }
  }
}
