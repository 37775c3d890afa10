/*
 * Contract for a project: its native handle and a way to set its destination disc.
 */
using System;

namespace Adav2.Interop.Interfaces
{
    public interface IProject
    {
        void SetDestDisc(Disc disc);

        IntPtr ADAVProjectObject { get; }
    }
}
