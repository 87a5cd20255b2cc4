#!/usr/bin/env bash
# Stand-in for a printer: Debian's CUPS scheduler (cupsd) with its PDF printer (cups-pdf), run as root.
# Starts cupsd when it isn't running, adds the queue SysCompare that prints to PDF and makes it
# the default, which Mono's printing then finds by itself.
# Usage: start.sh [DIR]. The PDFs land in DIR when given (the Out setting of /etc/cups/cups-pdf.conf),
# else in the ~/PDF of the job's owner (the home of passwd, not $HOME). Stop it with: pkill cupsd
set -e
if [ -n "${1:-}" ]; then
	mkdir -p "$1"
	sed -i "s|^#*Out .*|Out $(cd "$1" && pwd)|" /etc/cups/cups-pdf.conf
fi
lpstat -r 2>/dev/null | grep -q "is running" || cupsd
for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.1; done
lpadmin -p SysCompare -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d SysCompare
