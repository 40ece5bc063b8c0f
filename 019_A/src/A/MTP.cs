/*
 * Declares three read-only JTP records (NQ, QA and BA) plus an EventHandler event VA.
 */
using System;
namespace A {
    public interface MTP : HIN {
        JTP NQ { get; }
        JTP QA { get; }
        JTP BA { get; }
        event EventHandler VA;
    }
}
