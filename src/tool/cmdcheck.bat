@echo off
rem Prints the exit code of the command run before it, as the last line.
echo %errorlevel%
