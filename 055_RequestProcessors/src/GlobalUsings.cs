global using CommonTools.DataQueue;
