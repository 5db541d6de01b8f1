// The tests (tests/050_MonitoringAgent) drive the agent's internal workers.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
